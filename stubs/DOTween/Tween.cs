// Stand-in for DOTween (DG.Tweening): tweens, sequences and the settings that the game sets on them,
// advanced by the engine loop (DOTween.Tick) once a frame.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Linear, InSine, OutQuad, InBack, OutBack }

	public enum LoopType { Restart, Yoyo }

	public static class DOTween
	{
		static readonly List<Tween> _tweens = new List<Tween>();

		public static Sequence Sequence() { return Add(new Sequence()); }

		internal static T Add<T>(T t) where T : Tween { _tweens.Add(t); return t; }

		internal static void Remove(Tween t) { _tweens.Remove(t); }

		// Advances every live top-level tween; tweens made by callbacks during the tick start next tick.
		internal static void Tick(float dt)
		{
			foreach (Tween t in _tweens.ToArray())
			{
				if (!t._active) continue;
				if (t.TargetGone) t._active = false; // safe mode: the target was destroyed
				else t.Goto(t._elapsed + dt);
			}
			_tweens.RemoveAll(t => !t._active);
		}

		internal static void Clear() { _tweens.Clear(); }

		internal static int Kill(object target, bool complete)
		{
			int n = 0;
			foreach (Tween t in _tweens.ToArray())
			{
				if (!t._active || t._target != target) continue;
				if (complete && t._loops >= 0) t.Goto(t.FullDuration);
				t._active = false;
				n++;
			}
			return n;
		}
	}

	public abstract class Tween
	{
		internal object _target;
		internal float _duration, _elapsed;
		internal int _loops = 1;
		internal LoopType _loopType;
		internal Ease _ease = Ease.OutQuad;
		internal bool _relative, _started, _complete, _nested, _active = true;
		internal TweenCallback _onStart, _onComplete;
		internal const float Eps = 1e-4f; // frame times add up with rounding errors

		internal float FullDuration { get { return _loops < 0 ? float.PositiveInfinity : _duration * _loops; } }

		internal bool TargetGone { get { UnityEngine.Object o = _target as UnityEngine.Object; return !ReferenceEquals(o, null) && o == null; } }

		internal abstract void Startup();
		internal abstract void Render(int loop, float pos);

		// Puts the tween at time t since it started (loops included).
		internal void Goto(float t)
		{
			if (!_started)
			{
				_started = true;
				Startup();
				Call(_onStart);
			}
			_elapsed = t;
			bool done = _loops >= 0 && t + Eps >= FullDuration || _duration <= 0;
			int loop = done ? Math.Max(_loops, 1) - 1 : (int)(t / _duration);
			Render(loop, done ? _duration : t - loop * _duration);
			if (done && !_complete)
			{
				_complete = true;
				Call(_onComplete);
			}
			if (_complete && !_nested) _active = false;
		}

		// Safe mode: an error in a callback is logged, not thrown into the engine loop.
		internal static void Call(TweenCallback c)
		{
			try { if (c != null) c(); }
			catch (Exception e) { UnityEngine.Debug.Log("DOTween: error in a tween callback: " + e); }
		}

		internal static float Evaluate(Ease ease, float x)
		{
			const float s = 1.70158f;
			switch (ease)
			{
				case Ease.Linear: return x;
				case Ease.InSine: return 1f - (float)Math.Cos(x * Math.PI / 2);
				case Ease.InBack: return x * x * ((s + 1) * x - s);
				case Ease.OutBack: x -= 1; return x * x * ((s + 1) * x + s) + 1;
				default: return -x * (x - 2);
			}
		}
	}
}
