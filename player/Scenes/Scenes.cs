/// <summary>Registers every scene and prefab the game loads.</summary>
public static class Scenes
{
	public static void Register()
	{
		Models.Register();
		StartScenes.Register();
	}
}
