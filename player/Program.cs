using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The console player: does the engine's part for the game's scripts. It starts the game in SceneLaunch,
/// runs the frame loop and reads one command a line from standard input:
///   wait S                       run S seconds
///   tap PATH                     tap the object at that hierarchy path
///   drag PATH TARGET... [hold S] lift the tool at PATH (upward first), move it over each TARGET, stay S seconds, release
///   tree                         print the screen: the active objects with their images
/// and prints what a person would see and hear. The saved-data folder is PLAYER_DATA_DIR (default: ./save).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string dataDir = Environment.GetEnvironmentVariable("PLAYER_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");
		EngineLoop.Print += Console.WriteLine;
		Game.Start(dataDir);
		EngineLoop.Run(0.1f);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line);
			Console.Write(Run(line));
		}
		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>Runs one command; returns what it has to say beyond what the engine printed.</summary>
	public static string Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
			case "wait":
				EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				return "";
			case "tap":
			{
				GameObject target = Find(words[1]);
				if (target == null)
				{
					return "no " + words[1] + " on the screen\n";
				}
				return Landed(target, InputDriver.Tap(InputDriver.ScreenPoint(target)));
			}
			case "drag":
			{
				float hold = 0;
				List<string> paths = words.Skip(1).ToList();
				int holdAt = paths.IndexOf("hold");
				if (holdAt >= 0)
				{
					hold = float.Parse(paths[holdAt + 1], CultureInfo.InvariantCulture);
					paths = paths.Take(holdAt).ToList();
				}
				List<GameObject> objects = paths.Select(Find).ToList();
				if (objects.Contains(null) || objects.Count < 2)
				{
					return "no " + paths[objects.IndexOf(null) < 0 ? 0 : objects.IndexOf(null)] + " on the screen\n";
				}
				Vector2 start = InputDriver.ScreenPoint(objects[0]);
				List<Vector2> points = new List<Vector2> { start, start + new Vector2(0, 80) };
				points.AddRange(objects.Skip(1).Select(InputDriver.ScreenPoint));
				return Landed(objects[0], InputDriver.Drag(points, hold));
			}
			case "tree":
				return Tree();
			default:
				return "commands: wait S | tap PATH | drag PATH TARGET... [hold S] | tree\n";
		}
	}

	/// <summary>The active object at a path; of several with the same path (prefab copies), the first a touch would reach.</summary>
	static GameObject Find(string path)
	{
		IEnumerable<Transform> found = EngineLoop.Roots.Select(r => r.transform);
		string[] names = path.Split('/');
		found = found.Where(t => t.name == names[0]);
		foreach (string name in names.Skip(1))
		{
			found = found.SelectMany(t => Enumerable.Range(0, t.childCount).Select(t.GetChild)).Where(t => t.name == name);
		}
		List<GameObject> all = found.Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList();
		GameObject reachable = all.FirstOrDefault(g => IsUnder(InputDriver.Raycast(InputDriver.ScreenPoint(g)), g.transform));
		return reachable ?? all.FirstOrDefault();
	}

	static string Landed(GameObject target, GameObject hit)
	{
		if (ReferenceEquals(hit, null))
		{
			return "the touch landed on nothing\n";
		}
		return hit == target || IsUnder(hit.transform, target.transform) ? "" : "the touch landed on " + PathOf(hit) + "\n";
	}

	static bool IsUnder(GameObject hit, Transform parent)
	{
		return hit != null && IsUnder(hit.transform, parent);
	}

	static bool IsUnder(Transform t, Transform parent)
	{
		for (; t != null; t = t.parent)
		{
			if (t == parent)
			{
				return true;
			}
		}
		return false;
	}

	public static string PathOf(GameObject go)
	{
		return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
	}

	/// <summary>The screen: every active object, with what it shows.</summary>
	public static string Tree()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in EngineLoop.Roots.Where(r => r.activeSelf))
		{
			Tree(root.transform, 0, sb);
		}
		return sb.ToString();
	}

	static void Tree(Transform t, int depth, StringBuilder sb)
	{
		sb.Append(new string(' ', depth * 2)).Append(t.name);
		foreach (Component c in t.GetComponents<Component>())
		{
			string shows = Shows(c);
			if (shows != null)
			{
				sb.Append(" [").Append(shows).Append(']');
			}
		}
		Camera camera = Camera.main;
		Vector3 at = camera == null ? Vector3.zero : camera.WorldToScreenPoint(t.position);
		if (at.x < -Screen.width || at.x > 2 * Screen.width || at.y < -Screen.height || at.y > 2 * Screen.height)
		{
			sb.Append(" (off screen)\n");
			return;
		}
		sb.Append('\n');
		for (int i = 0; i < t.childCount; i++)
		{
			if (t.GetChild(i).gameObject.activeSelf)
			{
				Tree(t.GetChild(i), depth + 1, sb);
			}
		}
	}

	static string Shows(Component c)
	{
		string off = c is Behaviour && !((Behaviour)c).enabled || c is Renderer && !((Renderer)c).enabled ? " off" : "";
		Image image = c as Image;
		if (image != null)
		{
			return "image " + (image.sprite == null ? "-" : image.sprite.texture.source) + (image.fillAmount < 1 ? string.Format(CultureInfo.InvariantCulture, " fill {0:0.##}", image.fillAmount) : "")
				+ (image.color == Color.white ? "" : " tint " + image.color) + off;
		}
		SpriteRenderer sprite = c as SpriteRenderer;
		if (sprite != null)
		{
			return "sprite " + (sprite.sprite == null ? "-" : sprite.sprite.texture.source) + off;
		}
		MeshRenderer mesh = c as MeshRenderer;
		if (mesh != null)
		{
			return "mesh " + (mesh.material.mainTexture == null ? "-" : mesh.material.mainTexture.source) + off;
		}
		Animator animator = c as Animator;
		if (animator != null)
		{
			return "anim " + animator.currentState;
		}
		DragonBones.UnityArmatureComponent armature = c as DragonBones.UnityArmatureComponent;
		if (armature != null)
		{
			return "anim " + armature.animation.lastAnimationName;
		}
		return null;
	}
}
