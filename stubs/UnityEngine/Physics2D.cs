// Stand-in for Unity's 2D physics triggers (Collider2D, BoxCollider2D): each frame the loop compares the
// world boxes of the enabled colliders on active objects and sends OnTriggerEnter2D, OnTriggerStay2D and
// OnTriggerExit2D to the scripts on both objects of each pair that begins, goes on or stops overlapping.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider2D : Collider2D
	{
		/// <summary>In the object's own units (canvas pixels for a UI object).</summary>
		public Vector2 size { get; set; } = Vector2.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(offset), new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
			}
		}
	}

	public static class Physics2D
	{
		static HashSet<KeyValuePair<Collider2D, Collider2D>> _touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		internal static void Simulate()
		{
			List<Collider2D> live = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
			HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					if (live[i].gameObject != live[j].gameObject && live[i].bounds.Intersects(live[j].bounds))
					{
						now.Add(new KeyValuePair<Collider2D, Collider2D>(live[i], live[j]));
					}
				}
			}
			foreach (var pair in _touching.Where(p => !now.Contains(p) && !now.Contains(Swap(p))).ToList())
			{
				Send(pair, "OnTriggerExit2D");
			}
			foreach (var pair in now)
			{
				bool was = _touching.Contains(pair) || _touching.Contains(Swap(pair));
				Send(pair, was ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			}
			_touching = now;
		}

		static KeyValuePair<Collider2D, Collider2D> Swap(KeyValuePair<Collider2D, Collider2D> p)
		{
			return new KeyValuePair<Collider2D, Collider2D>(p.Value, p.Key);
		}

		static void Send(KeyValuePair<Collider2D, Collider2D> pair, string message)
		{
			if (pair.Key)
			{
				pair.Key.gameObject.SendMessage(message, pair.Value);
			}
			if (pair.Value)
			{
				pair.Value.gameObject.SendMessage(message, pair.Key);
			}
		}
	}
}
