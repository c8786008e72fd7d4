using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started by the player in its own saved-data folder; commands go through the player's input,
/// and what the engine prints is kept.
/// </summary>
public class Session : IDisposable
{
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public readonly List<string> Printed = new List<string>();

	public Session(int seed = 1)
	{
		EngineLoop.Print += Printed.Add;
		Game.Start(DataDir, seed);
	}

	/// <summary>Runs player commands, one a line; returns what they printed.</summary>
	public string Run(string commands)
	{
		int from = Printed.Count;
		string said = string.Concat(commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).Select(Program.Run));
		return string.Join("\n", Printed.Skip(from)) + "\n" + said;
	}

	public T Find<T>(string path) where T : Component
	{
		GameObject go = GameObject.Find(path);
		Assert.True(go != null, "no " + path);
		return go.GetComponent<T>();
	}

	/// <summary>Starts again on the same saved data, as quitting and restarting the player does.</summary>
	public void Restart(int seed = 1)
	{
		PlayerPrefs.Save();
		Game.Start(DataDir, seed);
	}

	public void Dispose()
	{
		EngineLoop.Print -= Printed.Add;
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}
