// Stands in for the Unity engine: 2D physics without simulation. Bodies stay where code puts them; queries are
// answered from the colliders' shapes and world transforms; trigger messages fire when shapes start/stop
// overlapping (checked once a frame; as in Unity a pair needs a trigger and a non-kinematic Rigidbody2D).
// Collision messages are not sent (nothing moves by itself). 3D physics answers "nothing hit".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a static list of 2D colliders that queries filter by enabled state, layer mask, active
	/// object and trigger setting, then test against each collider's world shape; Step compares
	/// this frame's trigger overlaps with last frame's set to pick enter, stay or exit.
	/// </summary>
	public enum ForceMode2D { Force, Impulse }

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public float fraction { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~4, AllLayers = -1;
		public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
		public static bool raycastsHitTriggers { get; set; } = true;
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		internal static void Reset() { gravity = new Vector2(0, -9.81f); raycastsHitTriggers = true; touching.Clear(); colliders.Clear(); }

		internal static readonly List<Collider2D> colliders = new List<Collider2D>();
		static List<Collider2D> All(int mask, bool triggers = false)
		{
			colliders.RemoveAll(c => c.destroyed);
			var l = new List<Collider2D>();
			foreach (var c in colliders)
				if (c.en && (mask & (1 << c.go.layer)) != 0 && c.go.activeInHierarchy && (triggers || raycastsHitTriggers || !c.isTrigger)) l.Add(c);
			return l;
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) => OverlapPointAll(point, layerMask).FirstOrDefault();
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => All(layerMask).Where(c => c.Shape().Contains(point)).ToArray();
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			var s = Shape.Circle(point, radius);
			return All(layerMask).Where(c => c.Shape().Overlaps(s)).ToArray();
		}

		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) => Cast(start, end, layerMask);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			// An infinite ray is cut to 100000 units, so colliders farther away are missed, where
			// Unity would still report them.
			if (float.IsInfinity(distance)) distance = 100000f;
			return Cast(origin, origin + direction.normalized * distance, layerMask);
		}

		static RaycastHit2D[] Cast(Vector2 a, Vector2 b, int mask)
		{
			var hits = new List<RaycastHit2D>();
			float len = (b - a).magnitude;
			foreach (var c in All(mask))
			{
				float t = c.Shape().Hit(a, b);
				// The normal points from the hit point back toward the start of the cast rather
				// than along the surface normal Unity reports, and it is zero when the cast starts
				// inside the shape.
				if (t >= 0) { var p = a + (b - a) * t; hits.Add(new RaycastHit2D { collider = c, point = p, fraction = t, distance = t * len, normal = (a - p).normalized }); }
			}
			return hits.OrderBy(h => h.fraction).ToArray();
		}

		// Trigger pairs: enter/stay/exit, once a frame; a pair counts when either collider has a Rigidbody2D (kinematic too).
		internal static void Step()
		{
			var all = All(AllLayers, true);
			var now = new HashSet<(Collider2D, Collider2D)>();
			var shapes = new Dictionary<Collider2D, Shape>();
			var bodied = new Dictionary<Collider2D, bool>();
			Shape S(Collider2D c) => shapes.TryGetValue(c, out var r) ? r : shapes[c] = c.Shape();
			bool B(Collider2D c) => bodied.TryGetValue(c, out var r) ? r : bodied[c] = c.attachedRigidbody != null;
			foreach (var t in all.Where(c => c.isTrigger).ToList())
				foreach (var o in all)
				{
					if (ReferenceEquals(o, t) || o.isTrigger && o.GetInstanceID() < t.GetInstanceID()) continue;
					if (!B(t) && !B(o)) continue;
					if (S(t).Overlaps(S(o))) now.Add(Key(t, o));
				}
			foreach (var p in now) Tell(p, touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (var p in touching.Where(p => !now.Contains(p)).ToList())
				if (p.Item1 && p.Item2) Tell(p, "OnTriggerExit2D");
			touching.Clear();
			touching.UnionWith(now);
		}
		static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) => a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
		static void Tell((Collider2D a, Collider2D b) p, string msg)
		{
			Send(p.a, p.b, msg);
			Send(p.b, p.a, msg);
		}
		static void Send(Collider2D to, Collider2D other, string msg)
		{
			if (!to || !other) return;
			var gos = new List<GameObject> { to.gameObject };
			var rb = to.attachedRigidbody;
			if (rb != null && rb.gameObject != to.gameObject) gos.Add(rb.gameObject);
			Engine.Message(gos, msg, other);
		}
	}

	// A collider's world shape: a circle or a polygon, with its bounding box.
	struct Shape
	{
		public bool circle;
		public Vector2 c, mn, mx;
		public float r;
		public Vector2[] pts;
		public static Shape Circle(Vector2 c, float r) => new Shape { circle = true, c = c, r = r, mn = c - new Vector2(r, r), mx = c + new Vector2(r, r) };
		public static Shape Polygon(Vector2[] pts)
		{
			var s = new Shape { pts = pts, mn = pts[0], mx = pts[0] };
			foreach (var p in pts) { s.mn = new Vector2(Math.Min(s.mn.x, p.x), Math.Min(s.mn.y, p.y)); s.mx = new Vector2(Math.Max(s.mx.x, p.x), Math.Max(s.mx.y, p.y)); }
			return s;
		}

		static float SegDist(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float t = ab.sqrMagnitude == 0 ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
			return (a + ab * t - p).magnitude;
		}
		IEnumerable<(Vector2, Vector2)> Edges()
		{
			if (pts == null) yield break;
			for (int i = 0; i + 1 < pts.Length; i++) yield return (pts[i], pts[i + 1]);
			if (pts.Length > 2) yield return (pts[pts.Length - 1], pts[0]);
		}
		public bool Contains(Vector2 p)
		{
			if (p.x < mn.x || p.y < mn.y || p.x > mx.x || p.y > mx.y) return false;
			if (circle) return (p - c).sqrMagnitude <= r * r;
			bool inside = false;
			for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
				if ((pts[i].y > p.y) != (pts[j].y > p.y) && p.x < (pts[j].x - pts[i].x) * (p.y - pts[i].y) / (pts[j].y - pts[i].y) + pts[i].x) inside = !inside;
			return inside;
		}
		public bool Overlaps(Shape o)
		{
			if (mx.x < o.mn.x || mx.y < o.mn.y || mn.x > o.mx.x || mn.y > o.mx.y) return false;
			if (circle && o.circle) return (c - o.c).magnitude <= r + o.r;
			if (o.circle) return o.Overlaps(this);
			if (circle) { var cc = c; var rr = r; return o.Contains(c) || o.Edges().Any(e => SegDist(cc, e.Item1, e.Item2) <= rr); }
			foreach (var p in pts) if (o.Contains(p)) return true;
			foreach (var p in o.pts) if (Contains(p)) return true;
			foreach (var e in Edges()) foreach (var f in o.Edges()) if (Cross(e.Item1, e.Item2, f.Item1, f.Item2) >= 0) return true;
			return false;
		}
		// Fraction along a-b where segments meet, or -1.
		static float Cross(Vector2 a, Vector2 b, Vector2 p, Vector2 q)
		{
			Vector2 r = b - a, s = q - p;
			float d = r.x * s.y - r.y * s.x;
			if (Math.Abs(d) < 1e-9f) return -1;
			float t = ((p.x - a.x) * s.y - (p.y - a.y) * s.x) / d, u = ((p.x - a.x) * r.y - (p.y - a.y) * r.x) / d;
			return t >= 0 && t <= 1 && u >= 0 && u <= 1 ? t : -1;
		}
		// Fraction along a-b of the first contact (0 when a is inside), or -1.
		public float Hit(Vector2 a, Vector2 b)
		{
			if (Contains(a)) return 0;
			if (circle)
			{
				Vector2 d = b - a, f = a - c;
				float A = Vector2.Dot(d, d), B = 2 * Vector2.Dot(f, d), C = Vector2.Dot(f, f) - r * r, disc = B * B - 4 * A * C;
				if (A == 0 || disc < 0) return -1;
				float t = (-B - (float)Math.Sqrt(disc)) / (2 * A);
				return t >= 0 && t <= 1 ? t : -1;
			}
			float best = -1;
			foreach (var e in Edges()) { float t = Cross(a, b, e.Item1, e.Item2); if (t >= 0 && (best < 0 || t < best)) best = t; }
			return best;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Rigidbody2D attachedRigidbody { get { for (var t = transform; !(t is null); t = t.parent) { var r = t.GetComponent<Rigidbody2D>(); if (!(r is null)) return r; } return null; } }
		internal virtual Shape Shape() => UnityEngine.Shape.Circle(transform.position, 0);
		internal Shape Poly(Vector2[] local) { var t = transform; var w = new Vector2[local.Length]; for (int i = 0; i < w.Length; i++) w[i] = t.TransformPoint(local[i]); return UnityEngine.Shape.Polygon(w); }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 center;
		internal override Shape Shape()
		{
			Vector2 h = size * 0.5f;
			return Poly(new[] { center - h, center + new Vector2(h.x, -h.y), center + h, center + new Vector2(-h.x, h.y) });
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		public Vector2 center;
		internal override Shape Shape()
		{
			var s = transform.lossyScale;
			return UnityEngine.Shape.Circle(transform.TransformPoint(center), radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
		internal override Shape Shape() => Poly(points);
	}

	public class Rigidbody2D : Component
	{
		/// <summary>
		/// velocity, angularVelocity, gravityScale and Physics2D.gravity are only stored; nothing
		/// here moves or turns the body over time, whereas Unity integrates them every physics
		/// step.
		/// </summary>
		public Vector2 velocity;
		public float angularVelocity, mass = 1, gravityScale = 1;
		public bool isKinematic;
		[NonSerialized] bool sleeping;
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		public void Sleep() => sleeping = true;
		public void WakeUp() => sleeping = false;
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (isKinematic || mass <= 0) return;
			sleeping = false;
			velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
		}
		public void AddRelativeForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.TransformDirection(force), mode);
	}

	/// <summary>
	/// Joints only hold their settings; nothing keeps the connected bodies at the anchors or
	/// distance, as Unity's joints do.
	/// </summary>
	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public bool collideConnected;
	}
	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor, connectedAnchor;
	}
	public class DistanceJoint2D : AnchoredJoint2D
	{
		public float distance = 1;
	}
	public class HingeJoint2D : AnchoredJoint2D { }

	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
	}

	public class Collision2D
	{
		public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
		public Collider2D collider { get; internal set; }
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
	}

	// ---- 3D physics: nothing is ever hit ----
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = ~4) => new RaycastHit[0];
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}
}
