// Stand-in for Unity physics, kept plain: world-space spheres, capsules and axis-aligned boxes; raycasts with layer masks;
// trigger messages (a Rigidbody on one side, no gravity, no collision response); NavMeshAgent walking straight.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		[SerializeField] internal bool m_IsTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
		internal bool Live { get { return m_Enabled && !m_Destroyed && !gameObject.m_IsAsset && gameObject.activeInHierarchy; } }
		// The shape as a segment a-b swept by radius r, or (for boxes) an axis-aligned box.
		internal virtual void Shape(out Vector3 a, out Vector3 b, out float r) { a = b = transform.position; r = 0; }
		internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }
	}

	public class SphereCollider : Collider
	{
		[SerializeField] internal Vector3 m_Center;
		[SerializeField] internal float m_Radius = 0.5f;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		internal override void Shape(out Vector3 a, out Vector3 b, out float r)
		{
			a = b = transform.TransformPoint(m_Center);
			r = m_Radius * MaxAbs(transform.lossyScale);
		}
	}

	public class CapsuleCollider : Collider
	{
		[SerializeField] internal Vector3 m_Center;
		[SerializeField] internal float m_Radius = 0.5f, m_Height = 2;
		[SerializeField] internal int m_Direction = 1;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		internal override void Shape(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 axis = m_Direction == 0 ? Vector3.right : m_Direction == 2 ? Vector3.forward : Vector3.up;
			float half = Math.Max(0, m_Height / 2 - m_Radius);
			a = transform.TransformPoint(m_Center - axis * half);
			b = transform.TransformPoint(m_Center + axis * half);
			r = m_Radius * MaxAbs(transform.lossyScale);
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] internal Vector3 m_Center;
		[SerializeField] internal Vector3 m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		internal void Box(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(m_Center), s = transform.lossyScale;
			Vector3 h = new Vector3(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y), Math.Abs(m_Size.z * s.z)) / 2;
			min = c - h;
			max = c + h;
		}
	}

	/// <summary>
	/// Collider2D and BoxCollider2D have no shape or 2D physics in this stub; only the enabled flag
	/// they inherit is used.
	/// </summary>
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { }

	/// <summary>
	/// useGravity and isKinematic are only stored; nothing in this stub moves the body. In Unity, a
	/// non-kinematic Rigidbody with gravity falls.
	/// </summary>
	public class Rigidbody : Component
	{
		[SerializeField] internal bool m_UseGravity = true, m_IsKinematic;
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		// Sorted nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			Vector3 d = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t = Intersect(c, origin, d);
				if (t >= 0 && t <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = t, point = origin + d * t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static IEnumerable<Collider> Colliders()
		{
			return Engine.AllGameObjects().SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Live).ToList();
		}

		static float Intersect(Collider c, Vector3 o, Vector3 d)
		{
			BoxCollider box = c as BoxCollider;
			if (box != null)
			{
				Vector3 min, max;
				box.Box(out min, out max);
				float t0 = 0, t1 = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
					float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
					if (Math.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return -1; continue; }
					float a = (lo - oi) / di, b = (hi - oi) / di;
					t0 = Math.Max(t0, Math.Min(a, b));
					t1 = Math.Min(t1, Math.Max(a, b));
				}
				return t0 <= t1 && !Inside(o, min, max) ? t0 : -1;
			}
			Vector3 p, q;
			float r;
			c.Shape(out p, out q, out r);
			float best = RaySphere(o, d, p, r), tq = RaySphere(o, d, q, r);
			if (tq >= 0 && (best < 0 || tq < best)) best = tq;
			Vector3 ba = q - p, oa = o - p;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
			float k2 = baba - bard * bard, k1 = baba * Vector3.Dot(oa, d) - baoa * bard, k0 = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
			float h = k1 * k1 - k2 * k0;
			if (baba > 1e-8f && k2 > 1e-8f && h >= 0)
			{
				float t = (-k1 - (float)Math.Sqrt(h)) / k2, y = baoa + t * bard;
				if (t >= 0 && y > 0 && y < baba && (best < 0 || t < best)) best = t;
			}
			return SegmentDistance(o, o, p, q) < r ? -1 : best;
		}

		static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float r)
		{
			Vector3 oc = o - c;
			float b = Vector3.Dot(oc, d), k = Vector3.Dot(oc, oc) - r * r, h = b * b - k;
			if (k < 0 || h < 0) return -1;
			float t = -b - (float)Math.Sqrt(h);
			return t >= 0 ? t : -1;
		}

		static bool Inside(Vector3 p, Vector3 min, Vector3 max)
		{
			return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
		}

		static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max)
		{
			return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
		}

		static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float l = Vector3.Dot(ab, ab);
			return l < 1e-8f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}

		static float SegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s, t;
			if (a < 1e-8f && e < 1e-8f) return r.magnitude;
			if (a < 1e-8f) { s = 0; t = Mathf.Clamp01(f / e); }
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e < 1e-8f) { t = 0; s = Mathf.Clamp01(-c / a); }
				else
				{
					float b = Vector3.Dot(d1, d2), den = a * e - b * b;
					s = den > 1e-8f ? Mathf.Clamp01((b * f - c * e) / den) : 0;
					t = (b * s + f) / e;
					if (t < 0) { t = 0; s = Mathf.Clamp01(-c / a); }
					else if (t > 1) { t = 1; s = Mathf.Clamp01((b - c) / a); }
				}
			}
			return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
		}

		internal static bool Overlap(Collider x, Collider y)
		{
			BoxCollider bx = x as BoxCollider, by = y as BoxCollider;
			Vector3 min, max, a, b;
			float r;
			if (bx != null && by != null)
			{
				Vector3 min2, max2;
				bx.Box(out min, out max);
				by.Box(out min2, out max2);
				return min.x <= max2.x && max.x >= min2.x && min.y <= max2.y && max.y >= min2.y && min.z <= max2.z && max.z >= min2.z;
			}
			if (bx != null || by != null)
			{
				(bx ?? by).Box(out min, out max);
				(bx != null ? y : x).Shape(out a, out b, out r);
				Vector3 p = ClosestOnSegment((min + max) / 2, a, b);
				p = ClosestOnSegment(Clamp(p, min, max), a, b);
				return (Clamp(p, min, max) - p).magnitude <= r;
			}
			Vector3 a2, b2;
			float r2;
			x.Shape(out a, out b, out r);
			y.Shape(out a2, out b2, out r2);
			return SegmentDistance(a, b, a2, b2) <= r + r2;
		}

		/// <summary>
		/// Only trigger messages are sent here; pairs where neither side is a trigger are skipped,
		/// so OnCollisionEnter and the other collision messages never arrive, unlike in Unity.
		/// </summary>
		internal static void Step(List<Component> all)
		{
			float dt = Time.deltaTime;
			foreach (Component c in all)
			{
				NavMeshAgent agent = c as NavMeshAgent;
				if (agent != null && agent.isActiveAndEnabled && !agent.m_Destroyed) agent.Move(dt);
			}
			List<Collider> colliders = all.OfType<Collider>().Where(c => c.Live).ToList();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider x = colliders[i], y = colliders[j];
					if (!x.m_IsTrigger && !y.m_IsTrigger) continue;
					Rigidbody rx = x.attachedRigidbody, ry = y.attachedRigidbody;
					if ((rx == null && ry == null) || rx == ry) continue;
					if (Overlap(x, y)) now.Add(Tuple.Create(x, y));
				}
			foreach (var p in now) Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in touching.ToArray())
				if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) Send(p, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Send(Tuple<Collider, Collider> p, string message)
		{
			Deliver(p.Item1, p.Item2, message);
			Deliver(p.Item2, p.Item1, message);
		}

		static void Deliver(Collider self, Collider other, string message)
		{
			if (self.m_Destroyed || other.m_Destroyed) return;
			self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class NavMeshAgent : Behaviour
	{
		[SerializeField] internal float m_Speed = 3.5f, m_StoppingDistance;
		bool stopped, hasPath;
		Vector3 target;
		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
		public Vector3 velocity { get; private set; }
		/// <summary>
		/// Always returns true and stores the point as it is. Unity returns false when the
		/// destination cannot be set.
		/// </summary>
		public bool SetDestination(Vector3 t) { target = t; hasPath = true; return true; }
		public void Stop() { stopped = true; velocity = Vector3.zero; }
		public void Resume() { stopped = false; }

		/// <summary>
		/// Walks in a straight line on the horizontal plane at full speed, with no path,
		/// acceleration or limit on turning. Unity's agent follows a NavMesh path.
		/// </summary>
		internal void Move(float dt)
		{
			velocity = Vector3.zero;
			if (stopped || !hasPath) return;
			Vector3 d = target - transform.position;
			d.y = 0;
			float left = d.magnitude - m_StoppingDistance;
			if (left <= 0 || dt <= 0) return;
			Vector3 dir = d.normalized;
			transform.position += dir * Math.Min(m_Speed * dt, left);
			transform.rotation = Quaternion.LookRotation(dir);
			velocity = dir * m_Speed;
		}
	}
}
