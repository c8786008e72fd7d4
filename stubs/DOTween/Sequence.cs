// Stand-in for DOTween (DG.Tweening): a sequence plays its nested tweens, intervals and callbacks on
// one timeline; the nested tweens belong to it and are not ticked on their own.
using System.Collections.Generic;

namespace DG.Tweening
{
	public class Sequence : Tween
	{
		class Item { public float at; public Tween tween; public TweenCallback callback; }

		readonly List<Item> _items = new List<Item>();
		float _lastAppendAt, _pos = -1;
		int _loop = -1;

		internal Sequence() { }

		void Insert(float at, Tween tween, TweenCallback callback)
		{
			int i = _items.FindLastIndex(x => x.at <= at) + 1; // kept in time order, ties in insertion order
			_items.Insert(i, new Item { at = at, tween = tween, callback = callback });
			if (tween != null)
			{
				DOTween.Remove(tween);
				tween._nested = true;
				if (tween._loops < 0) tween._loops = 1; // no endless loops inside a sequence
				_duration = System.Math.Max(_duration, at + tween.FullDuration);
			}
		}

		public Sequence Append(Tween t) { _lastAppendAt = _duration; Insert(_duration, t, null); return this; }
		public Sequence Join(Tween t) { Insert(_lastAppendAt, t, null); return this; } // with the last Append
		public Sequence AppendInterval(float interval) { _duration += interval; return this; }
		public Sequence AppendCallback(TweenCallback callback) { Insert(_duration, null, callback); return this; }

		internal override void Startup() { }

		internal override void Render(int loop, float pos)
		{
			if (loop != _loop)
			{
				if (_loop >= 0)
				{
					Advance(_duration);
					foreach (Item i in _items) if (i.tween != null) i.tween._complete = false;
				}
				_loop = loop;
				_pos = -1;
			}
			Advance(pos);
		}

		void Advance(float to)
		{
			bool back = _loopType == LoopType.Yoyo && _loop % 2 == 1;
			float p = back ? _duration - to : to;
			foreach (Item i in _items)
			{
				if (!_active) return;
				Tween t = i.tween;
				if (t == null)
				{
					if (!back && _pos < i.at && i.at <= to + Eps) Call(i.callback);
				}
				else if (!t.TargetGone && (back ? t._started : i.at <= p + Eps && !t._complete))
				{
					t.Goto(System.Math.Min(System.Math.Max(p - i.at, 0), t.FullDuration));
				}
			}
			_pos = to + Eps;
		}
	}
}
