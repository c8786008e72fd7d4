// Stand-in for Unity's built-in components: renderers (Renderer, SpriteRenderer, MeshRenderer, Material),
// Camera (orthographic, 100 screen pixels a world unit), Canvas, ParticleSystem, AudioSource (prints what
// plays), and Animator, which plays AnimationClips by name for their length and fires their
// AnimationEvents through SendMessage.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's renderers, camera, canvas, particle, audio and animator components without
	/// drawing anything.
	/// </summary>
	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public Material material { get; set; } = new Material();
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		/// <summary>The sprite's area in the world, centred on the transform.</summary>
		public Bounds bounds
		{
			get
			{
				// These bounds are centred on the transform and ignore the sprite's pivot and
				// rotation, unlike Unity.
				Vector3 size = sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), 0));
			}
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Defaults to 5.12 so that 100 screen pixels make one world unit; Unity's default is 5.
		/// </summary>
		public float orthographicSize { get; set; } = Screen.height / 200f;

		public static Camera main
		{
			// Takes the first enabled camera and ignores the MainCamera tag that Unity requires.
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); }
		}

		float PixelsPerUnit { get { return Screen.height / 2f / orthographicSize; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
	}

	public class ParticleSystem : Behaviour
	{
		float _left;
		public float duration { get; set; } = 1f;
		public bool isPlaying { get { return _left > 0; } }
		public void Play() { _left = duration; }
		public void Stop() { _left = 0; }
		internal override void EngineUpdate(float dt) { _left -= dt; }
	}

	public class AudioSource : Behaviour
	{
		float _left, _delay;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get { return _left > 0 || _delay > 0; } }

		public void Play() { PlayDelayed(0); }

		public void PlayDelayed(float delay)
		{
			if (clip == null)
			{
				return;
			}
			_delay = delay;
			_left = 0;
			if (delay <= 0)
			{
				Begin();
			}
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
		{
			if (oneShot != null)
			{
				EngineLoop.Emit("sound: " + oneShot._path);
			}
		}

		public void Stop()
		{
			if (isPlaying && loop)
			{
				EngineLoop.Emit("stop: " + clip._path);
			}
			_left = _delay = 0;
		}

		void Begin()
		{
			_left = loop ? float.MaxValue : Mathf.Max(clip.length, EngineLoop.FrameTime);
			EngineLoop.Emit((loop ? "music: " : "sound: ") + clip._path);
		}

		internal override void EngineUpdate(float dt)
		{
			if (_delay > 0)
			{
				_delay -= dt;
				if (_delay <= 0)
				{
					Begin();
				}
				return;
			}
			_left -= dt;
		}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		public bool isLooping;
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public class Animator : Behaviour
	{
		AnimationClip _clip;
		float _time;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

		/// <summary>The state playing now (stand-in only, what the screen shows).</summary>
		public string currentState { get; private set; }

		/// <summary>
		/// The layer argument is ignored and the state name is looked up as a clip name, whereas
		/// Unity plays a state of the controller on the given layer.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			currentState = stateName;
			_clip = runtimeAnimatorController.animationClips.FirstOrDefault(c => c.name == stateName);
			_time = _clip == null ? 0 : normalizedTime * _clip.length;
		}

		internal override void EngineUpdate(float dt)
		{
			if (_clip == null)
			{
				return;
			}
			AnimationClip clip = _clip;
			float from = _time;
			_time += dt;
			bool ended = _time >= clip.length;
			List<AnimationEvent> fired = clip.events.Where(e => e.time >= from && (e.time < _time || ended)).ToList();
			if (ended)
			{
				if (clip.isLooping && clip.length > 0)
				{
					_time -= clip.length;
				}
				else
				{
					_clip = null;
				}
			}
			foreach (AnimationEvent e in fired)
			{
				gameObject.SendMessage(e.functionName);
			}
		}
	}
}
