// Stand-in for DOTween (DG.Tweening): a tweener moves one value (1 to 4 floats) through a getter and
// setter from its start to its end value with an ease.
using System;

namespace DG.Tweening
{
	public class Tweener : Tween
	{
		readonly Func<float[]> _get;
		readonly Action<float[]> _set;
		float[] _start, _end;
		readonly bool _snapping, _angles;
		bool _fixed;

		internal Tweener(object target, Func<float[]> get, Action<float[]> set, float[] end, float duration, bool snapping = false, bool angles = false)
		{
			_target = target; _get = get; _set = set; _end = end; _duration = duration; _snapping = snapping; _angles = angles;
		}

		// From(): the given value becomes the start (set at once) and the current value the end.
		internal void SwapFrom()
		{
			float[] now = _get();
			_start = _relative ? Sum(now, _end) : _end;
			_end = now;
			_fixed = true;
			_set(_start);
		}

		internal override void Startup()
		{
			if (_fixed) return;
			_start = _get();
			if (_relative) _end = Sum(_start, _end);
			if (_angles) // shortest way round, as a rotation goes
				for (int i = 0; i < _end.Length; i++)
					_end[i] = _start[i] + ((_end[i] - _start[i]) % 360 + 540) % 360 - 180;
		}

		internal override void Render(int loop, float pos)
		{
			float x = _duration > 0 ? pos / _duration : 1;
			if (_loopType == LoopType.Yoyo && loop % 2 == 1) x = 1 - x;
			float e = Evaluate(_ease, x);
			float[] v = new float[_end.Length];
			for (int i = 0; i < v.Length; i++)
			{
				v[i] = _start[i] + (_end[i] - _start[i]) * e;
				if (_snapping) v[i] = (float)Math.Round(v[i]);
			}
			_set(v);
		}

		static float[] Sum(float[] a, float[] b)
		{
			float[] r = new float[a.Length];
			for (int i = 0; i < r.Length; i++) r[i] = a[i] + b[i];
			return r;
		}
	}
}
