// Part of the Unity engine stand-in: UnityEngine.Physics, the plain fixed step and the casts against collider bounds.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2);
		static readonly Vector3 s_DefaultGravity = new Vector3(0f, -9.81f, 0f);

		static Vector3 s_Gravity = s_DefaultGravity;

		// Collider pairs that overlapped at the end of the last step.
		static HashSet<Pair> s_Touching = new HashSet<Pair>();

		public static Vector3 gravity { get { return s_Gravity; } set { s_Gravity = value; } }

		/// All colliders the ray meets within maxDistance on the layers in layerMask, nearest first.
		/// A collider the ray starts inside is not met, as in Unity.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			return Cast(ray, 0f, maxDistance, layerMask);
		}

		/// All colliders a ball of the radius meets when moved from origin along direction.
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
		{
			return Cast(new Ray(origin, direction), radius, maxDistance, DefaultRaycastLayers);
		}

		/// Tests the ray against each collider's bounds grown by the radius.
		static RaycastHit[] Cast(Ray ray, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Engine.AllComponents<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				b.extents += new Vector3(radius, radius, radius);
				if (b.Contains(ray.origin)) continue;
				float distance;
				if (!b.IntersectRay(ray, out distance) || distance > maxDistance) continue;
				RaycastHit hit = new RaycastHit();
				hit.m_Collider = c;
				hit.m_Distance = distance;
				hits.Add(hit);
			}
			hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
			return hits.ToArray();
		}

		/// One fixed step (called by the engine loop right after FixedUpdate): bodies move, a moving body
		/// is kept out of a solid collider that has no body, then colliders that begin to overlap get
		/// OnCollisionEnter or OnTriggerEnter once, and trigger pairs that go on overlapping get OnTriggerStay.
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody body in Engine.AllComponents<Rigidbody>())
			{
				body.Step(dt);
			}

			List<Collider> colliders = new List<Collider>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<Bounds> boxes = new List<Bounds>();
			foreach (Collider c in Engine.AllComponents<Collider>())
			{
				if (!c.enabled) continue;
				colliders.Add(c);
				bodies.Add(c.attachedRigidbody);
				boxes.Add(c.bounds);
			}

			List<Pair> touching = new List<Pair>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					// Unity reports contacts only where a body takes part, and never within one body.
					if (bodies[i] == null && bodies[j] == null) continue;
					if ((object)bodies[i] == (object)bodies[j]) continue;
					if (!boxes[i].Intersects(boxes[j])) continue;
					touching.Add(new Pair(colliders[i], colliders[j], boxes[i], boxes[j]));
				}
			}

			HashSet<Pair> previous = s_Touching;
			s_Touching = new HashSet<Pair>(touching);
			foreach (Pair p in touching)
			{
				bool trigger = p.a.isTrigger || p.b.isTrigger;
				if (!trigger)
				{
					KeepOut(p.a, p.b, p.boxA, p.boxB);
					KeepOut(p.b, p.a, p.boxB, p.boxA);
				}
				if (!previous.Contains(p))
				{
					if (trigger)
					{
						Send(p.a, p.b, "OnTriggerEnter", p.b);
						Send(p.b, p.a, "OnTriggerEnter", p.a);
					}
					else
					{
						Send(p.a, p.b, "OnCollisionEnter", MakeCollision(p.b, p.boxB, p.boxA));
						Send(p.b, p.a, "OnCollisionEnter", MakeCollision(p.a, p.boxA, p.boxB));
					}
				}
				else if (trigger)
				{
					Send(p.a, p.b, "OnTriggerStay", p.b);
					Send(p.b, p.a, "OnTriggerStay", p.a);
				}
			}
		}

		/// Sent only while both colliders are still there: an earlier message may have turned one off.
		static void Send(Collider receiver, Collider other, string message, object value)
		{
			if (receiver == null || !receiver.enabled || !receiver.gameObject.activeInHierarchy) return;
			if (other == null || !other.enabled || !other.gameObject.activeInHierarchy) return;
			receiver.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}

		/// A moving body (self's) against a collider without one: moved back out along the normal of the
		/// overlap to the surface, and its velocity into the surface dropped.
		static void KeepOut(Collider self, Collider other, Bounds box, Bounds otherBox)
		{
			Rigidbody body = self.attachedRigidbody;
			if (body == null || body.velocity == Vector3.zero || other.attachedRigidbody != null) return;
			Vector3 normal = MakeCollision(other, otherBox, box).m_Contacts[0].m_Normal;
			float depth = Mathf.Abs(Vector3.Dot(Vector3.Min(box.max, otherBox.max) - Vector3.Max(box.min, otherBox.min), normal));
			body.transform.position += normal * depth;
			body.velocity -= normal * Mathf.Min(0f, Vector3.Dot(body.velocity, normal));
		}

		/// The collision seen by the receiver (box self) with other: one contact at the middle of the
		/// overlap, its normal along the axis of least overlap, pointing from other toward self.
		static Collision MakeCollision(Collider other, Bounds otherBox, Bounds self)
		{
			Vector3 lo = Vector3.Max(self.min, otherBox.min);
			Vector3 hi = Vector3.Min(self.max, otherBox.max);
			Vector3 overlap = hi - lo;
			Vector3 away = self.center - otherBox.center;
			int axis = 0;
			for (int i = 1; i < 3; i++)
				if (overlap[i] < overlap[axis]) axis = i;
			Vector3 normal = Vector3.zero;
			normal[axis] = away[axis] < 0f ? -1f : 1f;

			ContactPoint contact = new ContactPoint();
			contact.m_Point = (lo + hi) * 0.5f;
			contact.m_Normal = normal;
			Collision collision = new Collision();
			collision.m_Collider = other;
			collision.m_Contacts = new ContactPoint[] { contact };
			return collision;
		}

		/// Forgets the overlaps and restores the default gravity (engine reset).
		internal static void ResetState()
		{
			s_Touching = new HashSet<Pair>();
			s_Gravity = s_DefaultGravity;
		}

		/// Two colliders, compared by reference in either order; boxes are this step's bounds.
		struct Pair : IEquatable<Pair>
		{
			public readonly Collider a, b;
			public readonly Bounds boxA, boxB;

			public Pair(Collider a, Collider b, Bounds boxA, Bounds boxB)
			{
				this.a = a; this.b = b; this.boxA = boxA; this.boxB = boxB;
			}

			public bool Equals(Pair other)
			{
				return ((object)a == (object)other.a && (object)b == (object)other.b)
					|| ((object)a == (object)other.b && (object)b == (object)other.a);
			}

			public override bool Equals(object obj) { return obj is Pair && Equals((Pair)obj); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}
	}
}
