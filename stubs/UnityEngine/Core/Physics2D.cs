// Stands in for Unity's engine: 2D colliders as bounds, overlap tests each fixed step, and ray casts. No forces.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

		// The world box around the collider's shape.
		public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);

		// The world box around a local box, through the transform's scale and rotation.
		internal Bounds Box(Vector2 center, Vector2 half)
		{
			Transform t = transform;
			Vector3 c = t.TransformPoint(center), ax = t.TransformPoint(center + new Vector2(half.x, 0f)) - c, ay = t.TransformPoint(center + new Vector2(0f, half.y)) - c;
			return new Bounds(c, new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x), Math.Abs(ax.y) + Math.Abs(ay.y), 0f) * 2f);
		}

		// Called once the world boxes overlap; shapes other than boxes look closer.
		internal virtual bool Overlaps(Collider2D other, Bounds theirs) => !(other is CircleCollider2D c) || c.Overlaps(this, bounds);

		/// <summary>
		/// A point inside the world box counts even where it lies outside a rotated box or a
		/// polygon's outline; Unity's OverlapPoint tests the shape itself.
		/// </summary>
		internal virtual bool Contains(Vector2 point) => bounds.Contains(new Vector3(point.x, point.y, bounds.center.z));
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		public override Bounds bounds => Box(offset, size / 2f);
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal Vector2 Center => transform.TransformPoint(offset);
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

		public override Bounds bounds => Box(offset, Vector2.one * radius);

		internal override bool Overlaps(Collider2D other, Bounds b)
		{
			if (other is CircleCollider2D c) return (Center - c.Center).magnitude < WorldRadius + c.WorldRadius;
			Vector2 p = Center;
			Vector2 q = new Vector2(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y));
			return (p - q).magnitude < WorldRadius;
		}

		internal override bool Contains(Vector2 point) => (point - Center).magnitude <= WorldRadius;
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(points[0] + offset), Vector3.zero);
				foreach (Vector2 p in points) b.Encapsulate(transform.TransformPoint(p + offset));
				return b;
			}
		}
	}

	public sealed class Rigidbody2D : Component
	{
		public bool isKinematic { get; set; }
		public Vector2 velocity { get; set; }
	}

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		// Pairs of colliders in contact, with whether they met as triggers.
		static readonly Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

		internal static bool BoxesOverlap(Bounds a, Bounds b) =>
			a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

		internal static void Reset() => contacts.Clear();

		static List<Collider2D> Live(int layerMask)
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (Collider2D c in StandIn.Engine.LiveComponents<Collider2D>())
				if (c.enabled && (layerMask & (1 << c.m_GameObject.layer)) != 0) list.Add(c);
			return list;
		}

		// One fixed step: pairs that start touching get Enter, trigger pairs that part get Exit. One side needs a Rigidbody2D.
		internal static void Step()
		{
			// Every layer is taken here and meets every other layer; Unity skips pairs whose
			// layers are unchecked in the 2D layer collision matrix.
			List<Collider2D> live = Live(~0);
			int n = live.Count;
			Rigidbody2D[] bodies = new Rigidbody2D[n];
			Bounds[] boxes = new Bounds[n];
			bool anyBody = false;
			for (int i = 0; i < n; i++) anyBody |= (bodies[i] = live[i].attachedRigidbody) != null;
			if (!anyBody && contacts.Count == 0) return;
			for (int i = 0; i < n; i++) boxes[i] = live[i].bounds;
			HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < n; i++)
			{
				if (bodies[i] == null) continue;
				for (int j = 0; j < n; j++)
				{
					if (j == i || (bodies[j] != null && (j < i || bodies[j] == bodies[i]))) continue;
					// Boxes and polygons touch here as soon as their world boxes overlap, so
					// rotated or slanted shapes meet sooner than in Unity, which tests the shapes.
					if (!BoxesOverlap(boxes[i], boxes[j]) || !live[i].Overlaps(live[j], boxes[j])) continue;
					(Collider2D, Collider2D) key = i < j ? (live[i], live[j]) : (live[j], live[i]);
					touching.Add(key);
					if (!contacts.ContainsKey(key)) Touch(key.Item1, key.Item2, boxes[i], boxes[j]);
				}
			}
			if (touching.Count == contacts.Count) return;
			List<(Collider2D, Collider2D)> parted = new List<(Collider2D, Collider2D)>();
			foreach ((Collider2D, Collider2D) key in contacts.Keys)
				if (!touching.Contains(key)) parted.Add(key);
			foreach ((Collider2D a, Collider2D b) in parted)
			{
				bool trigger = contacts[(a, b)];
				contacts.Remove((a, b));
				// A colliding pair that parts sends nothing, and no Stay messages are sent; Unity
				// sends OnCollisionExit2D and the Stay messages.
				if (!trigger) continue;
				SendTo(a, m => m.OnTriggerExit2D, b);
				SendTo(b, m => m.OnTriggerExit2D, a);
			}
		}

		static void Touch(Collider2D a, Collider2D b, Bounds ab, Bounds bb)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			contacts[(a, b)] = trigger;
			if (trigger)
			{
				SendTo(a, m => m.OnTriggerEnter2D, b);
				SendTo(b, m => m.OnTriggerEnter2D, a);
				return;
			}
			// The single contact point is the centre of the two boxes' overlap; Unity reports
			// points on the shapes' actual edges.
			Vector2 point = new Vector2((Math.Max(ab.min.x, bb.min.x) + Math.Min(ab.max.x, bb.max.x)) / 2f,
				(Math.Max(ab.min.y, bb.min.y) + Math.Min(ab.max.y, bb.max.y)) / 2f);
			ContactPoint2D[] cp = { new ContactPoint2D { point = point } };
			SendTo(a, m => m.OnCollisionEnter2D, new Collision2D { collider = b, otherCollider = a, contacts = cp });
			SendTo(b, m => m.OnCollisionEnter2D, new Collision2D { collider = a, otherCollider = b, contacts = cp });
		}

		// Every script on the collider's object hears it, disabled ones too, as in Unity.
		static void SendTo(Collider2D target, Func<StandIn.ScriptMessages, System.Reflection.MethodInfo> pick, object arg)
		{
			if (!target.m_GameObject) return;
			foreach (Component c in target.m_GameObject.m_Components.ToArray())
				if (!c.m_Destroyed && c.m_Awoken) StandIn.ScriptMessages.Send(c, pick(c.m_Messages), arg);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~4)
		{
			RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask);
			return hits.Length > 0 ? hits[0] : default;
		}

		// The colliders along the ray, nearest first; a zero direction gives those under the origin.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~4)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			Vector2 dir = direction.normalized;
			foreach (Collider2D c in Live(layerMask))
			{
				float t;
				if (c.Contains(origin)) t = 0f;
				else if (dir == Vector2.zero || !Enter(c.bounds, origin, dir, out t) || t > distance) continue;
				hits.Add(new RaycastHit2D { collider = c, distance = t, point = origin + dir * t });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = ~4) =>
			Raycast(start, end - start, (end - start).magnitude, layerMask);

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = ~4)
		{
			foreach (Collider2D c in Live(layerMask))
				if (c.Contains(point)) return c;
			return null;
		}

		// Where a ray enters a box (slab test).
		static bool Enter(Bounds b, Vector2 o, Vector2 d, out float t)
		{
			float tMin = 0f, tMax = float.PositiveInfinity;
			t = 0f;
			for (int axis = 0; axis < 2; axis++)
			{
				float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
				float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
				if (Math.Abs(da) < 1e-9f) { if (oa < lo || oa > hi) return false; continue; }
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			t = tMin;
			return tMin <= tMax;
		}
	}
}
