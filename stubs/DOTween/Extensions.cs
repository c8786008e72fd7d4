// Stand-in for DOTween (DG.Tweening): the settings extensions and the DO... shortcuts that the game
// calls. Tweens play as soon as they are made, as DOTween's autoplay does.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t._ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t._loops = loops == 0 ? 1 : loops; t._loopType = loopType; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t._relative = true; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t._onStart = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t._onComplete = action; return t; }
		/// <summary>
		/// Play does nothing here and hands the tween back unchanged. In DOTween it starts or
		/// resumes a paused tween, but this stub plays every tween as soon as it is made.
		/// </summary>
		public static T Play<T>(this T t) where T : Tween { return t; }
		public static Tweener From(this Tweener t) { t.SwapFrom(); return t; }
	}

	public static class ShortcutExtensions
	{
		static float[] V(Vector2 v) { return new[] { v.x, v.y }; }
		static float[] V(Vector3 v) { return new[] { v.x, v.y, v.z }; }
		static float[] V(float f) { return new[] { f }; }
		static Vector3 V3(float[] v) { return new Vector3(v[0], v[1], v[2]); }

		static Tweener To(object target, System.Func<float[]> get, System.Action<float[]> set, float[] end, float duration, bool snapping = false, bool angles = false)
		{
			return DOTween.Add(new Tweener(target, get, set, end, duration, snapping, angles));
		}

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
		{
			return To(t, () => V(t.anchoredPosition), v => t.anchoredPosition = new Vector2(v[0], v[1]), V(endValue), duration, snapping);
		}

		public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
		{
			return To(t, () => V(t.anchoredPosition.x), v => t.anchoredPosition = new Vector2(v[0], t.anchoredPosition.y), V(endValue), duration, snapping);
		}

		public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
		{
			return To(t, () => V(t.anchoredPosition.y), v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v[0]), V(endValue), duration, snapping);
		}

		public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
		{
			return To(t, () => V(t.sizeDelta), v => t.sizeDelta = new Vector2(v[0], v[1]), V(endValue), duration, snapping);
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
		{
			return To(t, () => V(t.localPosition), v => t.localPosition = V3(v), V(endValue), duration, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
		{
			return To(t, () => V(t.localPosition.y), v => t.localPosition = new Vector3(t.localPosition.x, v[0], t.localPosition.z), V(endValue), duration, snapping);
		}

		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
		{
			return To(t, () => V(t.localEulerAngles), v => t.localEulerAngles = V3(v), V(endValue), duration, false, true);
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return To(t, () => V(t.localScale), v => t.localScale = V3(v), V(endValue), duration);
		}

		public static Tweener DOColor(this Image t, Color endValue, float duration)
		{
			return To(t, () => new[] { t.color.r, t.color.g, t.color.b, t.color.a }, v => t.color = new Color(v[0], v[1], v[2], v[3]), new[] { endValue.r, endValue.g, endValue.b, endValue.a }, duration);
		}

		public static Tweener DOFade(this Image t, float endValue, float duration)
		{
			return To(t, () => V(t.color.a), v => t.color = new Color(t.color.r, t.color.g, t.color.b, v[0]), V(endValue), duration);
		}

		public static Tweener DOFade(this SpriteRenderer t, float endValue, float duration)
		{
			return To(t, () => V(t.color.a), v => t.color = new Color(t.color.r, t.color.g, t.color.b, v[0]), V(endValue), duration);
		}

		public static Tweener DOFillAmount(this Image t, float endValue, float duration)
		{
			return To(t, () => V(t.fillAmount), v => t.fillAmount = v[0], V(endValue), duration);
		}

		// Kills the top-level tweens of this target (those inside sequences belong to the sequence);
		// complete first puts them at their end and fires OnComplete.
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	// Only so that the namespace the game imports exists.
	internal struct NoOptions { }
}
