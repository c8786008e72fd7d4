// Stand-in for the DragonBones Unity runtime: an armature plays named animations for a number of
// times and sends COMPLETE after the last play of a finite one. The player gives each length.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
	public delegate void ListenerDelegate<T>(string type, T eventObject);

	public class EventObject
	{
		public const string COMPLETE = "complete";
		public string type;
	}

	public class Animation
	{
		internal readonly Dictionary<string, float> _lengths = new Dictionary<string, float>();
		float _time;
		int _playTimes;
		bool _playing;

		public string lastAnimationName { get; private set; }

		// playTimes 0 or -1: loop for ever.
		public void Play(string animationName, int playTimes = -1)
		{
			if (!_lengths.ContainsKey(animationName))
			{
				Debug.Log("DragonBones: no animation " + animationName);
				return;
			}
			lastAnimationName = animationName;
			_playTimes = playTimes;
			_time = 0;
			_playing = true;
		}

		// True when a finite animation has just played its last time.
		internal bool Advance(float dt)
		{
			if (!_playing || _playTimes < 1) return false;
			_time += dt;
			if (_time < _lengths[lastAnimationName] * _playTimes) return false;
			_playing = false;
			return true;
		}
	}

	public class UnityArmatureComponent : MonoBehaviour
	{
		public readonly Animation animation = new Animation();
		readonly Dictionary<string, List<ListenerDelegate<EventObject>>> _listeners = new Dictionary<string, List<ListenerDelegate<EventObject>>>();

		// Stand-in only: the player gives each animation's length in seconds.
		public void AddAnimation(string name, float duration) { animation._lengths[name] = duration; }

		public void AddEventListener(string type, ListenerDelegate<EventObject> listener)
		{
			if (!_listeners.ContainsKey(type)) _listeners[type] = new List<ListenerDelegate<EventObject>>();
			_listeners[type].Add(listener);
		}

		public void RemoveEventListener(string type, ListenerDelegate<EventObject> listener)
		{
			if (_listeners.ContainsKey(type)) _listeners[type].Remove(listener);
		}

		void Update()
		{
			if (!animation.Advance(Time.deltaTime) || !_listeners.ContainsKey(EventObject.COMPLETE)) return;
			EventObject e = new EventObject { type = EventObject.COMPLETE };
			foreach (ListenerDelegate<EventObject> l in _listeners[EventObject.COMPLETE].ToArray()) l(e.type, e);
		}
	}
}
