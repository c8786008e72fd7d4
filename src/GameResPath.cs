/// <summary>
/// Resources paths of the shared sounds.
/// </summary>
public static class GameResPath
{
    public const string SFX_SHINY = "Sound/SFX/shiny";
    public const string SFX_POPUP_OPEN = "Sound/SFX/popup_open";
    public const string SFX_BENCHBAR_MOVE_IN = "Sound/SFX/benchbar_move_in";

    // Praise voice lines played when a sidebar item is chosen.
    public static readonly string[] ARRAY_VO_PRAISE = { "Sound/VO/Praise/1", "Sound/VO/Praise/2", "Sound/VO/Praise/3" };
}
