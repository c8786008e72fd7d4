// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// Unity's fake null for destroyed objects, prefab instantiation through registered builders, and the
// MonoBehaviour lifecycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) run by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name = "";
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : IsNull(this) && o == null; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Gives only the name, where Unity appends the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		static GameObject RootOf(Object o)
		{
			return o as GameObject ?? (o as Component).gameObject;
		}

		/// <summary>Builds a fresh copy of a prefab through its registered builder; fields are set before Awake.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject go = RootOf(original);
			// Only objects built from a registered prefab can be copied, and the copy is rebuilt
			// by the builder, so changes made to the original at run time are not carried over as
			// they would be in Unity's copy.
			if (go._prefabPath == null)
			{
				throw new InvalidOperationException("the stand-in instantiates prefabs only: " + go.name);
			}
			GameObject copy = Resources.Build(go._prefabPath, false);
			copy.name = go.name + "(Clone)";
			if (original is GameObject)
			{
				return copy;
			}
			return copy.GetComponent(original.GetType());
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (!obj)
			{
				return;
			}
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			// allowDestroyingAssets is ignored, where Unity refuses to destroy an asset unless it
			// is true.
			EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// A child passed here marks its topmost root, where Unity accepts only root objects
			// and warns otherwise.
			RootOf(target).transform.root.gameObject._persistent = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return EngineLoop.Roots.Where(r => r.activeInHierarchy).SelectMany(r => r.GetComponentsInChildren<T>()).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _persistent;
		internal bool _isTemplate;
		internal string _prefabPath;
		Transform _transform;

		public GameObject() : this("New Game Object") { }

		/// <summary>A RectTransform among the types makes this a UI object, as in Unity.</summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			EngineLoop.Created(this);
			foreach (Type t in components.Where(c => c != typeof(RectTransform) && c != typeof(Transform)))
			{
				AddComponent(t);
			}
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == _activeSelf)
			{
				return;
			}
			List<GameObject> before = EngineLoop.Subtree(this).Where(g => g.activeInHierarchy).ToList();
			_activeSelf = value;
			EngineLoop.ActivationChanged(this, before);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			EngineLoop.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			return _components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() { return _components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return EngineLoop.Subtree(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T GetComponentInParent<T>()
		{
			for (Transform t = _transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value = null)
		{
			// Without a matching method nothing happens, where Unity's default options log an
			// error for a message that has no receiver.
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
			{
				b.CallMessage(methodName, value);
			}
		}

		/// <summary>Finds an active object by its hierarchy path ("Canvas/Bench/Tool").</summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
			// Without a slash the name must match a root object, where Unity finds an active
			// object of that name anywhere in the hierarchy.
			foreach (GameObject root in EngineLoop.Roots.Where(r => r.name == parts[0]))
			{
				Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
				if (t != null && t.gameObject.activeInHierarchy)
				{
					return t.gameObject;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
		public void SendMessage(string methodName, object value = null) { _gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool _awoken, _started;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (value == _enabled)
				{
					return;
				}
				_enabled = value;
				if (_awoken && gameObject.activeInHierarchy)
				{
					OnEnabledChanged(value);
				}
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }

		internal virtual void OnEnabledChanged(bool value) { }
		internal virtual void EngineAwake() { }
		internal virtual void EngineStart() { }
		internal virtual void EngineUpdate(float dt) { }
		internal virtual void EngineDestroy() { }
	}

	public class Coroutine
	{
		internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal MonoBehaviour _owner;
		internal float _wait;
		/// <summary>The frame it paused in: a wait counts from the next frame on, as in Unity.</summary>
		internal int _frame;
		internal bool _endOfFrame, _done;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		MethodInfo Find(string methodName)
		{
			string key = GetType().FullName + "." + methodName;
			MethodInfo m;
			if (!_methods.TryGetValue(key, out m))
			{
				for (Type t = GetType(); t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
				}
				_methods[key] = m;
			}
			return m;
		}

		internal bool CallMessage(string methodName, object arg = null)
		{
			MethodInfo m = Find(methodName);
			if (m == null)
			{
				return false;
			}
			object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
			if (result is IEnumerator)
			{
				StartCoroutine((IEnumerator)result);
			}
			return true;
		}

		internal override void EngineAwake() { CallMessage("Awake"); }
		internal override void OnEnabledChanged(bool value) { CallMessage(value ? "OnEnable" : "OnDisable"); }
		internal override void EngineStart() { CallMessage("Start"); }
		internal override void EngineUpdate(float dt) { CallMessage("Update"); }
		internal override void EngineDestroy() { CallMessage("OnDestroy"); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { _owner = this };
			c._stack.Push(routine);
			EngineLoop.StartCoroutine(c);
			return c;
		}

		public void Invoke(string methodName, float time) { EngineLoop.Invoke(this, methodName, time); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	/// <summary>
	/// These attributes drop their arguments, where Unity keeps them in public readonly fields
	/// (header, height, tooltip).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
