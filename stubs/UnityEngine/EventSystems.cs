// Stand-in for Unity's event system (UnityEngine.EventSystems): pointer event data, the handler
// interfaces, and an input driver that does what a finger on the touch screen does: it raycasts the UI
// (the top-most enabled raycast-target graphic under the point that every ICanvasRaycastFilter on its
// way up accepts) and sends down, click, begin-drag, drag, end-drag and up to the handlers, frame by frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class PointerEventData
	{
		public Vector2 position;
		public Vector2 pressPosition;
		public Vector2 delta;
		public bool dragging;
		public GameObject pointerPress;
		public GameObject pointerDrag;
	}

	/// <summary>The finger: taps and drags at screen points, one frame a step.</summary>
	public static class InputDriver
	{
		const float StepPixels = 30f;

		/// <summary>The centre of an object on the screen.</summary>
		public static Vector2 ScreenPoint(GameObject go)
		{
			return Camera.main.WorldToScreenPoint(go.transform.position);
		}

		/// <summary>What a touch at this point lands on, or null.</summary>
		public static GameObject Raycast(Vector2 point)
		{
			Camera cam = Camera.main;
			IEnumerable<Canvas> canvases = Object.FindObjectsOfType<Canvas>().Where(c => c.enabled && c.transform.parent == null)
				.Select((c, i) => new { c, i }).OrderByDescending(x => x.c.sortingOrder).ThenByDescending(x => x.i).Select(x => x.c);
			foreach (Canvas canvas in canvases)
			{
				foreach (Graphic g in canvas.GetComponentsInChildren<Graphic>().Reverse())
				{
					if (g.enabled && g.raycastTarget && Contains(g.rectTransform, point, cam) && Accepts(g.transform, point, cam))
					{
						return g.gameObject;
					}
				}
			}
			return null;
		}

		static bool Contains(RectTransform rt, Vector2 point, Camera cam)
		{
			Vector3 s = rt.lossyScale;
			Vector2 half = new Vector2(Mathf.Abs(rt.sizeDelta.x * s.x), Mathf.Abs(rt.sizeDelta.y * s.y)) * 0.5f;
			Vector2 min = cam.WorldToScreenPoint(rt.position - (Vector3)half);
			Vector2 max = cam.WorldToScreenPoint(rt.position + (Vector3)half);
			return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
		}

		static bool Accepts(Transform t, Vector2 point, Camera cam)
		{
			for (; t != null; t = t.parent)
			{
				if (t.GetComponents<ICanvasRaycastFilter>().Any(f => !((Behaviour)f).enabled ? false : !f.IsRaycastLocationValid(point, cam)))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>The object that handles T for a hit: the hit itself or its nearest ancestor with a handler.</summary>
		public static GameObject GetEventHandler<T>(GameObject hit) where T : IEventSystemHandler
		{
			for (Transform t = hit == null ? null : hit.transform; t != null; t = t.parent)
			{
				if (t.GetComponents<T>().Any(h => ((Behaviour)(object)h).isActiveAndEnabled))
				{
					return t.gameObject;
				}
			}
			return null;
		}

		static void Send<T>(GameObject target, System.Action<T> call) where T : IEventSystemHandler
		{
			if (target == null)
			{
				return;
			}
			foreach (T h in target.GetComponents<T>().Where(h => ((Behaviour)(object)h).isActiveAndEnabled).ToList())
			{
				call(h);
			}
		}

		static void Frame(Vector2 point)
		{
			Input.mousePosition = point;
			EngineLoop.Step();
		}

		/// <summary>Presses and releases at the point; returns what the touch landed on.</summary>
		public static GameObject Tap(Vector2 point)
		{
			GameObject hit = Raycast(point);
			PointerEventData data = new PointerEventData { position = point, pressPosition = point };
			Input._pressed = true;
			GameObject press = GetEventHandler<IPointerDownHandler>(hit);
			Send<IPointerDownHandler>(press, h => h.OnPointerDown(data));
			Frame(point);
			Input._pressed = false;
			Send<IPointerUpHandler>(press, h => h.OnPointerUp(data));
			GameObject click = GetEventHandler<IPointerClickHandler>(hit);
			if (click != null && GetEventHandler<IPointerClickHandler>(Raycast(point)) == click)
			{
				Send<IPointerClickHandler>(click, h => h.OnPointerClick(data));
			}
			Frame(point);
			return hit;
		}

		/// <summary>Presses at the first point, moves through the others a step a frame, stays hold seconds, releases.
		/// Returns what the press landed on.</summary>
		public static GameObject Drag(IList<Vector2> points, float hold = 0f)
		{
			Vector2 start = points[0];
			GameObject hit = Raycast(start);
			PointerEventData data = new PointerEventData { position = start, pressPosition = start };
			GameObject press = GetEventHandler<IPointerDownHandler>(hit);
			GameObject drag = GetEventHandler<IDragHandler>(hit);
			data.pointerPress = press;
			data.pointerDrag = drag;
			Input._pressed = true;
			Send<IPointerDownHandler>(press, h => h.OnPointerDown(data));
			Frame(start);
			Vector2 at = start;
			foreach (Vector2 to in points.Skip(1))
			{
				int steps = Mathf.Max(1, (int)System.Math.Ceiling(Vector2.Distance(at, to) / StepPixels));
				Vector2 from = at;
				for (int i = 1; i <= steps; i++)
				{
					Vector2 next = from + (to - from) * (i / (float)steps);
					data.delta = next - at;
					data.position = at = next;
					if (!data.dragging)
					{
						data.dragging = true;
						Send<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
					}
					Send<IDragHandler>(drag, h => h.OnDrag(data));
					Frame(at);
				}
			}
			data.delta = Vector2.zero;
			for (float t = 0; t < hold; t += EngineLoop.FrameTime)
			{
				Frame(at);
			}
			Input._pressed = false;
			if (data.dragging)
			{
				Send<IEndDragHandler>(drag, h => h.OnEndDrag(data));
			}
			Send<IPointerUpHandler>(press, h => h.OnPointerUp(data));
			Frame(at);
			return hit;
		}
	}
}
