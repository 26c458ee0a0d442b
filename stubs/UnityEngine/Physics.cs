// Stand-in for the Unity engine (UnityEngine): plain physics. Rigidbodies move by their velocity each
// fixed step; overlaps that begin or end raise the trigger and collision messages; a FixedJoint
// holds its connected body. There is no other collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public float mass = 1.0f;
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;
		public RigidbodyConstraints constraints = RigidbodyConstraints.None;
		internal Vector3 m_force = Vector3.zero;
		internal Vector3 m_impulse = Vector3.zero;
		internal Vector3 m_torque = Vector3.zero;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: m_force += force / mass; break;
				case ForceMode.Acceleration: m_force += force; break;
				case ForceMode.Impulse: m_impulse += force / mass; break;
				default: m_impulse += force; break;
			}
		}

		public void AddRelativeTorque(Vector3 torque, ForceMode mode)
		{
			Vector3 t = transform.rotation * torque;
			// The torque is divided by mass, where Unity divides by the inertia tensor, and only
			// its z part ever turns the body (see Integrate).
			m_torque += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? t / mass : t / mass * Time.fixedDeltaTime;
		}

		bool Frozen(RigidbodyConstraints c) { return (constraints & c) != 0; }

		internal void Integrate(float dt)
		{
			// No gravity or drag is applied here; Unity adds gravity to each body with useGravity,
			// which is on by default.
			velocity += m_force * dt + m_impulse;
			angularVelocity += m_torque;
			m_force = m_impulse = m_torque = Vector3.zero;
			if (Frozen(RigidbodyConstraints.FreezePositionX)) velocity.x = 0;
			if (Frozen(RigidbodyConstraints.FreezePositionY)) velocity.y = 0;
			if (Frozen(RigidbodyConstraints.FreezePositionZ)) velocity.z = 0;
			transform.position += velocity * dt;
			if (!Frozen(RigidbodyConstraints.FreezeRotationZ) && angularVelocity.z != 0)
				transform.rotation = Quaternion.AngleAxis(angularVelocity.z * dt * Mathf.Rad2Deg, Vector3.forward) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center = Vector3.zero;

		internal Vector3 WorldCenter { get { return transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, center); } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		// Boxes stand axis-aligned in the world.
		internal Vector3 WorldHalf
		{
			get
			{
				Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
				return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
			}
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 impactForceSum { get; internal set; }
	}

	public class FixedJoint : Component
	{
		Rigidbody m_connectedBody;
		internal Vector3 m_offset;

		public Rigidbody connectedBody
		{
			get { return m_connectedBody; }
			set
			{
				m_connectedBody = value;
				if (value != null) m_offset = value.transform.position - transform.position;
			}
		}
	}

	internal static class Physics
	{
		static readonly HashSet<Tuple<Collider, Collider>> m_contacts = new HashSet<Tuple<Collider, Collider>>();

		static bool Live(Component c)
		{
			return c != null && c.gameObject.active && (!(c is Collider) || ((Collider)c).enabled);
		}

		// The normal on a's surface pointing toward b, and whether they overlap.
		static bool Overlap(Collider a, Collider b, out Vector3 normal)
		{
			normal = Vector3.up;
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa == null && sb == null)
			{
				Vector3 d = b.WorldCenter - a.WorldCenter, h = ((BoxCollider)a).WorldHalf + ((BoxCollider)b).WorldHalf;
				if (Math.Abs(d.x) >= h.x || Math.Abs(d.y) >= h.y || Math.Abs(d.z) >= h.z) return false;
				normal = h.x - Math.Abs(d.x) < h.y - Math.Abs(d.y) ? new Vector3(Math.Sign(d.x), 0, 0) : new Vector3(0, d.y >= 0 ? 1 : -1, 0);
				return true;
			}
			if (sa == null)
			{
				bool hit = Overlap(b, a, out normal);
				normal = -normal;
				return hit;
			}
			Vector3 c = sa.WorldCenter;
			if (sb != null)
			{
				Vector3 d = c - sb.WorldCenter;
				float r = sa.WorldRadius + sb.WorldRadius;
				if (d.sqrMagnitude >= r * r) return false;
				normal = -d.normalized;
				return true;
			}
			BoxCollider box = (BoxCollider)b;
			Vector3 bc = box.WorldCenter, half = box.WorldHalf;
			Vector3 closest = new Vector3(Mathf.Clamp(c.x, bc.x - half.x, bc.x + half.x), Mathf.Clamp(c.y, bc.y - half.y, bc.y + half.y), Mathf.Clamp(c.z, bc.z - half.z, bc.z + half.z));
			Vector3 away = c - closest;
			if (away.sqrMagnitude >= sa.WorldRadius * sa.WorldRadius) return false;
			if (away.sqrMagnitude > 1e-8f)
			{
				normal = -away.normalized;
				return true;
			}
			// The centre is inside the box: the nearest face.
			Vector3 dc = c - bc;
			float px = half.x - Math.Abs(dc.x), py = half.y - Math.Abs(dc.y);
			normal = px < py ? new Vector3(-Math.Sign(dc.x), 0, 0) : new Vector3(0, dc.y >= 0 ? -1 : 1, 0);
			return true;
		}

		internal static void Step(float dt)
		{
			List<Component> live = Engine.Live().ToList();
			foreach (Rigidbody body in live.OfType<Rigidbody>()) body.Integrate(dt);
			foreach (FixedJoint joint in live.OfType<FixedJoint>())
			{
				if (joint.connectedBody == null) continue;
				joint.connectedBody.transform.position = joint.transform.position + joint.m_offset;
				joint.connectedBody.velocity = Vector3.zero;
			}

			List<Collider> colliders = live.OfType<Collider>().Where(Live).ToList();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			List<Action> messages = new List<Action>();
			foreach (Collider a in colliders)
			{
				Rigidbody body = a.gameObject.rigidbody;
				if (body == null) continue;
				foreach (Collider b in colliders)
				{
					Vector3 normal;
					if (b.gameObject == a.gameObject || (b.gameObject.rigidbody != null && b.m_order < a.m_order) || !Overlap(a, b, out normal)) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					now.Add(pair);
					// Only Enter and Exit messages are sent; Unity also sends OnCollisionStay and
					// OnTriggerStay each step while a contact lasts.
					if (!m_contacts.Contains(pair)) messages.Add(Message(a, b, body, normal, true));
					// A solid contact stops the motion into the surface.
					float into = Vector3.Dot(body.velocity, normal);
					if (!a.isTrigger && !b.isTrigger && into > 0) body.velocity -= into * normal;
				}
			}
			foreach (Tuple<Collider, Collider> gone in m_contacts.Where(p => !now.Contains(p)).ToList())
				if (gone.Item1 != null && gone.Item2 != null) messages.Add(Message(gone.Item1, gone.Item2, gone.Item1.gameObject.rigidbody, Vector3.up, false));
			m_contacts.Clear();
			m_contacts.UnionWith(now);
			foreach (Action m in messages) m();
		}

		static Action Message(Collider a, Collider b, Rigidbody body, Vector3 normal, bool enter)
		{
			if (a.isTrigger || b.isTrigger)
			{
				string name = enter ? "OnTriggerEnter" : "OnTriggerExit";
				return () => { Engine.SendToObject(a.gameObject, name, b); Engine.SendToObject(b.gameObject, name, a); };
			}
			Vector3 v = body != null ? body.velocity : Vector3.zero;
			Vector3 n = -normal;
			float into = Vector3.Dot(v, n);
			Vector3 impulse = into < 0 ? -into * n * (body != null ? body.mass : 1.0f) : Vector3.zero;
			string message = enter ? "OnCollisionEnter" : "OnCollisionExit";
			// Both contact points lie at a's collider centre, not on the touching surfaces as
			// Unity gives them.
			Collision toA = new Collision { gameObject = b.gameObject, impactForceSum = impulse, contacts = new[] { new ContactPoint { point = a.WorldCenter, normal = n } } };
			Collision toB = new Collision { gameObject = a.gameObject, impactForceSum = -impulse, contacts = new[] { new ContactPoint { point = a.WorldCenter, normal = normal } } };
			return () => { Engine.SendToObject(a.gameObject, message, toA); Engine.SendToObject(b.gameObject, message, toB); };
		}

		internal static void Reset() { m_contacts.Clear(); }
	}
}
