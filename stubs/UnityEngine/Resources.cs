// Stand-in for Unity's Resources folder and its asset types (Resources, Sprite, Texture, Texture2D, AudioClip):
// prefabs are builder functions registered under their Resources path (Load gives an inactive template,
// Instantiate builds a fresh copy); sprites, textures and clips are read from the placeholder files under
// Assets/Resources (PNG for images, WAV for sounds).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> _prefabs = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> _templates = new Dictionary<string, GameObject>();
		static Dictionary<string, Object> _assets = new Dictionary<string, Object>();

		/// <summary>Registers a prefab: build makes the whole object tree, with its fields set.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build) { _prefabs[path] = build; }

		internal static void ClearCache()
		{
			_templates = new Dictionary<string, GameObject>();
			_assets = new Dictionary<string, Object>();
		}

		internal static GameObject Build(string path, bool template)
		{
			GameObject root = EngineLoop.Build(_prefabs[path], template);
			root._prefabPath = path;
			return root;
		}

		public static T Load<T>(string path) where T : Object
		{
			if (_prefabs.ContainsKey(path))
			{
				GameObject template;
				if (!_templates.TryGetValue(path, out template) || !template)
				{
					template = _templates[path] = Build(path, true);
				}
				return typeof(T) == typeof(GameObject) ? (T)(Object)template : template.GetComponent<T>();
			}
			Object asset;
			string key = typeof(T).Name + ":" + path;
			if (!_assets.TryGetValue(key, out asset))
			{
				asset = _assets[key] = LoadFile(typeof(T), path);
			}
			return asset as T;
		}

		static Object LoadFile(Type type, string path)
		{
			string file = Path.Combine(Application.dataPath, "Resources", path);
			if (type == typeof(AudioClip))
			{
				return File.Exists(file + ".wav") ? AudioClip.FromWav(path, File.ReadAllBytes(file + ".wav")) : null;
			}
			if (!File.Exists(file + ".png"))
			{
				return null;
			}
			Texture2D texture = new Texture2D(2, 2) { name = Path.GetFileName(path) };
			texture.LoadImage(File.ReadAllBytes(file + ".png"));
			texture._path = path;
			if (type == typeof(Sprite))
			{
				return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			return typeof(Texture).IsAssignableFrom(type) ? texture : null;
		}
	}

	public class Texture : Object
	{
		internal string _path;
		public int width { get; protected set; }
		public int height { get; protected set; }
		/// <summary>Where the image came from (its Resources path or file), for the screen listing.</summary>
		public string source { get { return _path ?? name; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>Reads the PNG's size from its header; false for data that is not a PNG.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			{
				return false;
			}
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }

		/// <summary>Size in world units, at 100 pixels a unit.</summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
		}
	}

	public class AudioClip : Object
	{
		internal string _path;
		public float length { get; private set; }

		/// <summary>The clip's length from the WAV header's byte rate and its data size.</summary>
		internal static AudioClip FromWav(string path, byte[] data)
		{
			int byteRate = BitConverter.ToInt32(data, 28);
			return new AudioClip { name = Path.GetFileName(path), _path = path, length = byteRate > 0 ? (data.Length - 44) / (float)byteRate : 0 };
		}
	}
}
