/// <summary>Registers every scene and prefab the game loads.</summary>
public static class Scenes
{
	public static void Register()
	{
		Models.Register();
		StartScenes.Register();
		Level1Scene.Register();
		Level2Scene.Register();
		Level3Scene.Register();
		Level5Scene.Register();
		Level6Scene.Register();
		MapScene.Register();
	}
}
