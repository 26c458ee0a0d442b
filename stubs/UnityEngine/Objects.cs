// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms.
// Only what the game's scripts use; the life cycle that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class Object
	{
		internal bool m_destroyed;
		string m_name = string.Empty;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		// Unity's null check: a destroyed object equals null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.m_destroyed;
			bool bn = ReferenceEquals(b, null) || b.m_destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public static implicit operator bool(Object o) { return o != null; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_keep = true;
		}

		public static Object FindObjectOfType(Type type) { return Engine.FindObjects(type).FirstOrDefault(); }

		// Returns an array of the asked type, so that `as T[]` works.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Component> found = Engine.FindObjects(type).ToList();
			Array array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}

		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_keep;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Engine.m_objects.Add(this);
			AddComponent<Transform>();
		}

		public bool active
		{
			get { return m_active; }
			set
			{
				// Only turning an object on reaches the engine; turning it off sends no OnDisable,
				// as Unity would.
				bool was = m_active;
				m_active = value;
				if (value && !was) Engine.AwakeObject(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.m_children.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		public Transform transform { get { return (Transform)m_components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in m_components)
				if (c is T && !c.m_destroyed) return (T)c;
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component.m_creating = this;
			Component c = (Component)Activator.CreateInstance(type, true);
			Component.m_creating = null;
			m_components.Add(c);
			Engine.Added(c);
			return c;
		}

		// Finds an active object by name.
		public static GameObject Find(string name)
		{
			// Only an exact name matches here; Unity also accepts a path with '/' through the
			// hierarchy.
			return Engine.m_objects.FirstOrDefault(o => !o.m_destroyed && o.m_active && o.name == name);
		}
	}

	public class Component : Object
	{
		[ThreadStatic] internal static GameObject m_creating;
		readonly GameObject m_gameObject;
		internal bool m_awoken, m_started;
		internal int m_order;

		public Component() { m_gameObject = m_creating; }

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Collider collider { get { return m_gameObject.collider; } }
		public Rigidbody rigidbody { get { return m_gameObject.rigidbody; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Engine.Routine> m_routines = new List<Engine.Routine>();
		internal readonly List<KeyValuePair<string, float>> m_invokes = new List<KeyValuePair<string, float>>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Engine.Routine r = new Engine.Routine { m_enumerator = routine };
			m_routines.Add(r);
			Engine.Step(this, r);
			// The handle carries no link to the routine, while Unity's Coroutine stands for its
			// routine so that it can be waited on or stopped.
			return new Coroutine();
		}

		public void Invoke(string methodName, float time) { m_invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }
		public void CancelInvoke(string methodName) { m_invokes.RemoveAll(i => i.Key == methodName); }
		public void CancelInvoke() { m_invokes.Clear(); }
	}

	public sealed class Coroutine { }

	public class Transform : Component
	{
		Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_parent; }
			// Keeps the world position, as Unity does.
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				Vector3 s = lossyScale;
				if (m_parent != null) m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null) value.m_children.Add(this);
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
				rotation = r;
				position = p;
			}
		}

		public Transform root { get { return m_parent == null ? this : m_parent.root; } }

		public Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }

		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, localPosition); }
			set
			{
				if (m_parent == null) { localPosition = value; return; }
				Vector3 d = Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
				Vector3 s = m_parent.lossyScale;
				localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
			}
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		// Unity 3's RotateAround(axis, angle): a turn about a world axis through the object's position.
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle, axis) * rotation; }

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
	}
}
