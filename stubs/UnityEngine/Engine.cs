// Stand-in for the Unity engine (UnityEngine): the player loop that runs the game's scripts as Unity
// does (Awake, Start, FixedUpdate, Update, coroutines and Invoke, LateUpdate, OnGUI, Destroy, scene
// loading), on a game clock of 1/30 s a frame that nothing sleeps for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class Routine
		{
			public IEnumerator m_enumerator;
			public bool m_done;
		}

		internal static readonly List<GameObject> m_objects = new List<GameObject>();
		static readonly List<Object> m_destroyQueue = new List<Object>();
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> m_messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
		internal static bool m_loading;
		internal static string m_levelToLoad;
		internal static Action<string> m_sceneBuilder;
		static int m_order;

		internal const float FrameTime = 1.0f / 30.0f;
		internal const float FixedTime = 0.02f;
		static float m_fixedAccumulator;

		// ------------------------------------------------------------------ //
		// OBJECTS
		// ------------------------------------------------------------------ //

		internal static IEnumerable<Component> Live()
		{
			foreach (GameObject o in m_objects.ToArray())
				if (!o.m_destroyed && o.m_active)
					foreach (Component c in o.m_components.ToArray())
						if (!c.m_destroyed) yield return c;
		}

		internal static IEnumerable<Component> FindObjects(Type type) { return Live().Where(c => type.IsInstanceOfType(c)); }

		static IEnumerable<MonoBehaviour> Running()
		{
			return Live().OfType<MonoBehaviour>().Where(b => b.enabled && b.m_awoken).OrderBy(b => b.m_order);
		}

		internal static void Added(Component c)
		{
			c.m_order = m_order++;
			if (!m_loading && c.gameObject.m_active) Awake(c);
		}

		internal static void AwakeObject(GameObject o)
		{
			if (m_loading) return;
			foreach (Component c in o.m_components.ToArray()) Awake(c);
		}

		static void Awake(Component c)
		{
			if (c.m_awoken || c.m_destroyed) return;
			c.m_awoken = true;
			Send(c, "Awake");
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null && !m_destroyQueue.Contains(obj)) m_destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.m_children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.m_components.ToArray())
					if (c.m_awoken && !c.m_destroyed) Send(c, "OnDestroy");
				foreach (Component c in go.m_components) c.m_destroyed = true;
				go.m_destroyed = true;
				if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
				m_objects.Remove(go);
				return;
			}
			Component comp = (Component)obj;
			if (comp.m_awoken) Send(comp, "OnDestroy");
			comp.m_destroyed = true;
			comp.gameObject.m_components.Remove(comp);
		}

		static void FlushDestroys()
		{
			while (m_destroyQueue.Count > 0)
			{
				Object o = m_destroyQueue[0];
				m_destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		// ------------------------------------------------------------------ //
		// MESSAGES
		// ------------------------------------------------------------------ //

		// Messages are found by name, private ones too, up the class chain.
		static MethodInfo Message(Type type, string name, int parameters = 1)
		{
			Tuple<Type, string> key = Tuple.Create(type, name + "/" + parameters);
			MethodInfo m;
			if (!m_messages.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= parameters);
				m_messages[key] = m;
			}
			return m;
		}

		internal static void Send(Component c, string name, object arg = null)
		{
			if (!(c is MonoBehaviour)) return;
			MethodInfo m = Message(c.GetType(), name);
			if (m == null) return;
			object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
			try
			{
				object r = m.Invoke(c, args);
				if (r is IEnumerator) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(c.GetType().Name + "." + name + ": " + e.InnerException);
			}
		}

		internal static void SendToObject(GameObject o, string name, object arg)
		{
			foreach (Component c in o.m_components.ToArray())
				if (o.m_active && !c.m_destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) Send(c, name, arg);
		}

		// ------------------------------------------------------------------ //
		// COROUTINES
		// ------------------------------------------------------------------ //

		internal static void Step(MonoBehaviour owner, Routine r)
		{
			try
			{
				if (!r.m_enumerator.MoveNext()) r.m_done = true;
			}
			catch (Exception e)
			{
				r.m_done = true;
				Debug.LogError(owner.GetType().Name + " coroutine: " + e);
			}
		}

		static void RunRoutines(MonoBehaviour b)
		{
			foreach (Routine r in b.m_routines.ToArray())
			{
				if (r.m_done) continue;
				WWW www = r.m_enumerator.Current as WWW;
				if (www != null) www.Wait();
				Step(b, r);
			}
			b.m_routines.RemoveAll(r => r.m_done);
			foreach (KeyValuePair<string, float> i in b.m_invokes.ToArray())
			{
				if (i.Value > Time.time + 1e-4f || !b.m_invokes.Remove(i)) continue;
				// Invoke calls the method without parameters.
				MethodInfo m = Message(b.GetType(), i.Key, 0);
				if (m != null) m.Invoke(b, null);
			}
		}

		// ------------------------------------------------------------------ //
		// SCENES AND FRAMES
		// ------------------------------------------------------------------ //

		internal static void LoadNow(string name)
		{
			foreach (GameObject o in m_objects.ToArray())
				if (!o.m_keep && o.transform.parent == null) m_destroyQueue.Add(o);
			FlushDestroys();
			Application.m_loadedLevelName = name;
			m_loading = true;
			int first = m_objects.Count;
			try
			{
				if (m_sceneBuilder == null) throw new InvalidOperationException("No scene builder registered");
				m_sceneBuilder(name);
			}
			finally
			{
				m_loading = false;
			}
			foreach (GameObject o in m_objects.ToArray().Skip(first))
				if (o.m_active) AwakeObject(o);
			FlushDestroys();
		}

		internal static void Reset()
		{
			m_destroyQueue.Clear();
			m_destroyQueue.AddRange(m_objects.ToArray());
			FlushDestroys();
			m_objects.Clear();
			m_levelToLoad = null;
			m_fixedAccumulator = 0;
			Time.m_time = 0;
			GUI.m_drawn.Clear();
			// Random is reseeded with 0 on every reset, so runs repeat exactly, unlike Unity,
			// which seeds differently each run.
			Random.m_random = new System.Random(0);
		}

		internal static void Frame()
		{
			// Start, once, before the first Update, in creation order.
			for (bool more = true; more;)
			{
				more = false;
				foreach (MonoBehaviour b in Running().Where(x => !x.m_started).ToArray())
				{
					if (b.m_destroyed || !b.enabled || !b.gameObject.m_active) continue;
					b.m_started = true;
					more = true;
					Send(b, "Start");
				}
			}

			Time.m_deltaTime = Time.fixedDeltaTime;
			for (m_fixedAccumulator += FrameTime; m_fixedAccumulator >= FixedTime - 1e-6f; m_fixedAccumulator -= FixedTime)
			{
				foreach (MonoBehaviour b in Running().Where(x => x.m_started).ToArray()) Send(b, "FixedUpdate");
				Physics.Step(FixedTime);
			}

			Time.m_time += FrameTime;
			Time.m_deltaTime = FrameTime;
			foreach (MonoBehaviour b in Running().Where(x => x.m_started).ToArray()) Send(b, "Update");
			// Coroutines of a disabled behaviour keep running here, as in Unity. Those on an
			// inactive object only pause and resume if it is reactivated, whereas Unity stops
			// them.
			foreach (MonoBehaviour b in Live().OfType<MonoBehaviour>().Where(x => x.m_awoken).OrderBy(x => x.m_order).ToArray()) RunRoutines(b);
			foreach (MonoBehaviour b in Running().Where(x => x.m_started).ToArray()) Send(b, "LateUpdate");
			GUI.Frame(Running().Where(x => x.m_started && Message(x.GetType(), "OnGUI") != null).ToList());
			Input.EndFrame();

			FlushDestroys();
			if (m_levelToLoad != null)
			{
				string level = m_levelToLoad;
				m_levelToLoad = null;
				LoadNow(level);
			}
		}

		internal static void CallOnGUI(MonoBehaviour b) { Send(b, "OnGUI"); }
	}
}
