// Stand-in for the Unity engine: the player loop (one call runs one frame) and Time.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
	}

	public static class PlayerLoop
	{
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();

		// One frame of deltaSeconds (the host passes real time, tests fixed steps):
		// Start, FixedUpdate (with Rigidbody motion and 2D triggers), Update, coroutines, LateUpdate, then pending destroys.
		public static void RunFrame(float deltaSeconds)
		{
			Time.deltaTime = deltaSeconds * Time.timeScale;
			Time.time += Time.deltaTime;
			// This advances only by the deltas passed in, not by the wall clock as in Unity.
			Time.realtimeSinceStartup += deltaSeconds;
			Time.frameCount++;
			foreach (var mb in Components<MonoBehaviour>())
				if (!mb.m_Started && Alive(mb)) mb.DoStart();
			// Trigger messages and Rigidbody motion come before FixedUpdate here. Unity simulates
			// physics and sends these messages after FixedUpdate.
			Physics2D.Step();
			foreach (var rb in Components<Rigidbody>()) rb.Step(Time.deltaTime);
			// FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
			// times at a fixed timestep.
			Send("FixedUpdate");
			Send("Update");
			foreach (var c in coroutines.ToArray())
				if (!c.done && c.frame != Time.frameCount) c.Step();
			coroutines.RemoveAll(c => c.done);
			Send("LateUpdate");
			while (destroyQueue.Count > 0)
			{
				var o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				Remove(o);
			}
		}

		static bool Alive(MonoBehaviour mb) => !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

		static void Send(string message)
		{
			foreach (var mb in Components<MonoBehaviour>())
				if (mb.m_Started && Alive(mb)) mb.Send(message);
		}

		internal static List<T> Components<T>() where T : Component
		{
			var l = new List<T>();
			foreach (var go in GameObject.all.ToArray())
				if (!go.m_Destroyed && go.activeInHierarchy)
					foreach (var c in go.m_Components)
						if (c is T t && !c.m_Destroyed) l.Add(t);
			return l;
		}

		// go's activity in the hierarchy changed: Awake/OnEnable or OnDisable (and its coroutines stop) over the subtree.
		internal static void Activate(GameObject go, bool active)
		{
			if (go.m_Destroyed && active) return;
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb)
				{
					if (active) mb.Wake();
					else { mb.Sleep(); mb.StopAllCoroutines(); }
				}
			foreach (var ch in go.transform.m_Children.ToArray())
				if (ch.gameObject.m_Active) Activate(ch.gameObject, active);
		}

		internal static void MarkDestroyed(Object o)
		{
			o.m_Destroyed = true;
			if (o is GameObject go)
			{
				foreach (var c in go.m_Components) c.m_Destroyed = true;
				foreach (var ch in go.transform.m_Children) MarkDestroyed(ch.gameObject);
			}
		}

		internal static void Remove(Object o)
		{
			if (o is GameObject go)
			{
				if (!go.m_Asset && go.activeInHierarchy) Activate(go, false);
				Unregister(go);
				go.transform.m_Parent?.m_Children.Remove(go.transform);
				go.transform.m_Parent = null;
			}
			else if (o is Component c && !(c is Transform) && c.m_GameObject != null)
			{
				if (c is MonoBehaviour mb)
				{
					mb.Sleep();
					mb.StopAllCoroutines();
					if (mb.m_Awoken) mb.Send("OnDestroy");
				}
				c.m_GameObject.m_Components.Remove(c);
			}
		}

		static void Unregister(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.m_Awoken) mb.Send("OnDestroy");
				}
			GameObject.all.Remove(go);
			foreach (var ch in go.transform.m_Children.ToArray()) Unregister(ch.gameObject);
		}
	}
}
