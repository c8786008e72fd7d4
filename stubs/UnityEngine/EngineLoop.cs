// Stand-in for the Unity engine's player loop: a fixed-step frame loop (1/30 s) that the console player
// and the tests drive. Each frame: pending Starts, Updates, coroutines and Invoke timers, 2D trigger
// messages, tweens, end-of-frame coroutines, destroys, then a requested scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

namespace UnityEngine
{
	/// <summary>
	/// Keeps all objects, behaviours, coroutines and timers in static lists. Build holds Awake back
	/// until a builder returns, Step runs one fixed frame, and Reset empties the lists between
	/// runs.
	/// </summary>
	public static class EngineLoop
	{
		public const float FrameTime = 1f / 30f;

		static List<GameObject> _objects = new List<GameObject>();
		static List<Behaviour> _behaviours = new List<Behaviour>();
		static List<Coroutine> _coroutines = new List<Coroutine>();
		static List<KeyValuePair<float, Action>> _timers = new List<KeyValuePair<float, Action>>();
		static List<Object> _toDestroy = new List<Object>();
		static int _building;
		static string _sceneToLoad;
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();

		/// <summary>What a person would see or hear: scene loads, sounds, logs.</summary>
		public static event Action<string> Print;

		public static string ActiveScene { get; private set; } = "";

		public static IEnumerable<GameObject> Roots
		{
			get { return _objects.Where(g => !g._destroyed && !g._isTemplate && g.transform.parent == null).ToList(); }
		}

		public static void Reset(string assetsRoot, string persistentDataPath, int seed = 0)
		{
			foreach (GameObject go in _objects.ToList())
			{
				go._destroyed = true;
				go._components.ForEach(c => c._destroyed = true);
			}
			_objects.Clear();
			_behaviours.Clear();
			_coroutines.Clear();
			_timers.Clear();
			_toDestroy.Clear();
			_sceneToLoad = null;
			ActiveScene = "";
			Time.time = 0;
			Time.frameCount = 0;
			Random.InitState(seed);
			Input.Reset();
			Application.dataPath = assetsRoot;
			Application.persistentDataPath = persistentDataPath;
			System.IO.Directory.CreateDirectory(persistentDataPath);
			PlayerPrefs.Load();
			Resources.ClearCache();
			DOTween.Clear();
		}

		public static void Emit(string line)
		{
			if (Print != null)
			{
				Print(line);
			}
		}

		public static void RegisterScene(string name, Action build) { _scenes[name] = build; }

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		public static void Step()
		{
			float dt = FrameTime;
			// Every frame lasts exactly FrameTime, unlike Unity, where deltaTime follows the real
			// frame time.
			Time.deltaTime = dt;
			foreach (Behaviour b in LiveBehaviours())
			{
				if (!b._started && b._awoken && b.isActiveAndEnabled && !b._destroyed)
				{
					b._started = true;
					b.EngineStart();
				}
			}
			foreach (Behaviour b in LiveBehaviours())
			{
				if (b._started && b.isActiveAndEnabled && !b._destroyed)
				{
					b.EngineUpdate(dt);
				}
			}
			foreach (Coroutine c in _coroutines.ToList())
			{
				if (!c._endOfFrame && c._frame < Time.frameCount)
				{
					c._wait -= dt;
					if (c._wait <= 0)
					{
						Resume(c);
					}
				}
			}
			List<KeyValuePair<float, Action>> due = _timers.Where(t => t.Key <= Time.time + dt + 1e-4f).ToList();
			_timers.RemoveAll(due.Contains);
			due.ForEach(t => t.Value());
			// Trigger messages come here, after Update and coroutines, whereas Unity steps 2D
			// physics before Update.
			Physics2D.Simulate();
			DOTween.Tick(dt);
			foreach (Coroutine c in _coroutines.Where(c => c._endOfFrame).ToList())
			{
				c._endOfFrame = false;
				Resume(c);
			}
			_coroutines.RemoveAll(c => c._done);
			foreach (Object o in _toDestroy.ToList())
			{
				DestroyNow(o);
			}
			_toDestroy.Clear();
			Time.time += dt;
			Time.frameCount++;
			if (_sceneToLoad != null)
			{
				string scene = _sceneToLoad;
				_sceneToLoad = null;
				LoadSceneNow(scene);
			}
		}

		static List<Behaviour> LiveBehaviours()
		{
			_behaviours.RemoveAll(b => b._destroyed);
			return _behaviours.ToList();
		}

		#region Objects

		internal static void Created(GameObject go)
		{
			_objects.Add(go);
			if (_building > 0)
			{
				_built.Add(go);
			}
		}

		static List<GameObject> _built = new List<GameObject>();

		internal static void ComponentAdded(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null)
			{
				return;
			}
			_behaviours.Add(b);
			if (_building == 0 && !c.gameObject._isTemplate && c.gameObject.activeInHierarchy)
			{
				Wake(b);
			}
		}

		static void Wake(Behaviour b)
		{
			if (b._awoken || b._destroyed)
			{
				return;
			}
			b._awoken = true;
			b.EngineAwake();
			if (b.enabled && !b._destroyed)
			{
				b.OnEnabledChanged(true);
			}
		}

		/// <summary>Runs a builder with Awake held back, then wakes what it built (or marks it a prefab template).</summary>
		internal static GameObject Build(Func<GameObject> builder, bool template)
		{
			_building++;
			List<GameObject> outer = _built;
			_built = new List<GameObject>();
			GameObject root;
			List<GameObject> made;
			try
			{
				root = builder();
			}
			finally
			{
				made = _built;
				_built = outer;
				_building--;
			}
			if (template)
			{
				made.ForEach(g => g._isTemplate = true);
				_behaviours.RemoveAll(b => b.gameObject._isTemplate);
			}
			else if (_building == 0)
			{
				WakeAll(made);
			}
			else
			{
				_built.AddRange(made);
			}
			return root;
		}

		static void WakeAll(IEnumerable<GameObject> objects)
		{
			foreach (GameObject g in objects.ToList())
			{
				if (!g._destroyed && g.activeInHierarchy && !g._isTemplate)
				{
					g._components.OfType<Behaviour>().ToList().ForEach(Wake);
				}
			}
		}

		internal static List<GameObject> Subtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject> { go };
			foreach (Transform child in go.transform._children.ToList())
			{
				list.AddRange(Subtree(child.gameObject));
			}
			return list;
		}

		internal static List<GameObject> ActiveSubtree(GameObject go)
		{
			return Subtree(go).Where(g => g.activeInHierarchy).ToList();
		}

		internal static void ActivationChanged(GameObject go, List<GameObject> activeBefore)
		{
			if (_building > 0 || go._isTemplate)
			{
				return;
			}
			foreach (GameObject g in Subtree(go))
			{
				bool was = activeBefore.Contains(g);
				bool now = g.activeInHierarchy;
				if (was && !now)
				{
					foreach (Behaviour b in g._components.OfType<Behaviour>().Where(b => b._awoken && b.enabled))
					{
						b.OnEnabledChanged(false);
					}
					_coroutines.Where(c => c._owner.gameObject == g).ToList().ForEach(c => c._done = true);
				}
				else if (!was && now)
				{
					foreach (Behaviour b in g._components.OfType<Behaviour>())
					{
						if (!b._awoken)
						{
							Wake(b);
						}
						else if (b.enabled)
						{
							b.OnEnabledChanged(true);
						}
					}
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0)
			{
				_timers.Add(new KeyValuePair<float, Action>(Time.time + t, () => { if (obj) { _toDestroy.Add(obj); } }));
			}
			else
			{
				_toDestroy.Add(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				if (c is Behaviour && ((Behaviour)c)._awoken)
				{
					((Behaviour)c).EngineDestroy();
				}
				c._destroyed = true;
				return;
			}
			List<GameObject> subtree = Subtree(go);
			foreach (GameObject g in subtree)
			{
				foreach (Behaviour b in g._components.OfType<Behaviour>().Where(b => b._awoken).ToList())
				{
					if (b.enabled && g.activeInHierarchy)
					{
						b.OnEnabledChanged(false);
					}
					b.EngineDestroy();
				}
			}
			foreach (GameObject g in subtree)
			{
				g._destroyed = true;
				g._components.ForEach(c => c._destroyed = true);
				_objects.Remove(g);
			}
			if (go.transform._parent != null)
			{
				go.transform._parent._children.Remove(go.transform);
			}
			_coroutines.Where(c => c._owner._destroyed).ToList().ForEach(c => c._done = true);
		}

		#endregion

		#region Coroutines and Invoke

		internal static void StartCoroutine(Coroutine c)
		{
			_coroutines.Add(c);
			Resume(c);
		}

		static void Resume(Coroutine c)
		{
			while (!c._done)
			{
				if (!c._owner || c._stack.Count == 0)
				{
					c._done = true;
					return;
				}
				IEnumerator top = c._stack.Peek();
				if (!top.MoveNext())
				{
					c._stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator)
				{
					c._stack.Push((IEnumerator)y);
					continue;
				}
				WaitForSeconds w = y as WaitForSeconds;
				c._wait = w != null ? w._seconds : 0f;
				c._endOfFrame = y is WaitForEndOfFrame;
				c._frame = Time.frameCount;
				return;
			}
		}

		internal static void Invoke(MonoBehaviour target, string method, float delay)
		{
			_timers.Add(new KeyValuePair<float, Action>(Time.time + delay, () => { if (target) { target.CallMessage(method); } }));
		}

		#endregion

		#region Scenes

		internal static void RequestScene(string name)
		{
			if (!_scenes.ContainsKey(name))
			{
				Debug.LogError(string.Format("Scene '{0}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.", name));
				return;
			}
			_sceneToLoad = name;
		}

		static void LoadSceneNow(string name)
		{
			foreach (GameObject root in Roots.Where(r => !r._persistent))
			{
				DestroyNow(root);
			}
			ActiveScene = name;
			Emit("scene: " + name);
			Build(() => { _scenes[name](); return null; }, false);
		}

		#endregion
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; } = EngineLoop.FrameTime;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		/// <summary>
		/// Log lines go out through Print, not to a console as in Unity.
		/// </summary>
		public static void Log(object message) { EngineLoop.Emit("log: " + message); }
		public static void LogError(object message) { EngineLoop.Emit("error: " + message); }
	}

	public static class Application
	{
		public static string dataPath { get; internal set; } = "Assets";
		public static string streamingAssetsPath { get { return System.IO.Path.Combine(dataPath, "StreamingAssets"); } }
		/// <summary>
		/// Set by Reset here, while in Unity this path is read-only and fixed by the platform.
		/// </summary>
		public static string persistentDataPath { get; internal set; } = ".";
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 768 by 1024 screen on every run, while Unity reports the real screen size.
		/// </summary>
		public static int width { get { return 768; } }
		public static int height { get { return 1024; } }
	}

	/// <summary>Pointer state, set by the input driver (a finger on the touch screen).</summary>
	public static class Input
	{
		internal static bool _pressed;
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// The button number is ignored, so every button reads as the one finger, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return _pressed; }
		internal static void Reset() { _pressed = false; mousePosition = Vector3.zero; }
	}

	/// <summary>Saved key/value pairs, kept in a file under persistentDataPath once Save runs (Unity also saves on quit).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> _values = new Dictionary<string, string>();
		static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Load()
		{
			_values = System.IO.File.Exists(FilePath)
				? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(FilePath))
				: new Dictionary<string, string>();
		}

		public static void Save() { System.IO.File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(_values)); }
		public static bool HasKey(string key) { return _values.ContainsKey(key); }
		public static void SetInt(string key, int value) { _values[key] = value.ToString(); }
		public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(_values[key]) : defaultValue; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Loads at the end of the frame: every object but the DontDestroyOnLoad ones goes, then the scene's builder runs.</summary>
		public static void LoadScene(string sceneName) { EngineLoop.RequestScene(sceneName); }
		public static Scene GetActiveScene() { return new Scene { name = EngineLoop.ActiveScene }; }
	}
}
