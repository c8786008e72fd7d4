using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Sets up the stand-in engine for the game: assets, saved data, scenes and prefabs, then loads SceneLaunch.</summary>
public static class Game
{
	public static readonly string AssetsRoot = FindAssets();

	static string FindAssets()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources")))
			{
				return Path.Combine(dir.FullName, "Assets");
			}
		}
		throw new DirectoryNotFoundException("no Assets folder above " + AppContext.BaseDirectory);
	}

	public static void Start(string dataDir, int seed = 0)
	{
		EngineLoop.Reset(AssetsRoot, dataDir, seed);
		Scenes.Register();
		SceneManager.LoadScene("SceneLaunch");
		EngineLoop.Step();
	}
}
