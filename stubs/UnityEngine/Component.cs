// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;
		public override string name { get => m_GameObject.name; set => m_GameObject.name = value; }
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => m_GameObject.GetComponentsInChildren(includeInactive, result);
		public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);
	}

	public partial class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && m_GameObject != null && !m_GameObject.m_Asset && m_GameObject.activeInHierarchy)
				{
					if (value) mb.Wake(); else mb.Sleep();
				}
			}
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_OnEnableCalled;

		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		// Calls a message (Awake, Update, OnTriggerStay2D ...) that the script declares, at any access level; exceptions are logged as Unity does.
		internal object Send(string message, params object[] args)
		{
			var type = GetType();
			if (!messages.TryGetValue((type, message), out var m))
			{
				for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == message && mi.GetParameters().Length == args.Length) { m = mi; break; }
				messages[(type, message)] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(this, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}

		internal void Wake()
		{
			if (!m_Awoken) { m_Awoken = true; Send("Awake"); }
			if (enabled && !m_OnEnableCalled && !m_Destroyed && gameObject.activeInHierarchy) { m_OnEnableCalled = true; Send("OnEnable"); }
		}

		internal void Sleep()
		{
			if (m_OnEnableCalled) { m_OnEnableCalled = false; Send("OnDisable"); }
		}

		internal void DoStart()
		{
			m_Started = true;
			if (Send("Start") is IEnumerator e) StartCoroutine(e);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			PlayerLoop.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (var c in PlayerLoop.coroutines)
				if (c.owner == this) c.done = true;
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; }
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	// A running coroutine: a stack of IEnumerators (yielded IEnumerators run nested) and what the top one waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int frame; // the frame it last ran in: a step resumes on a later frame
		object wait;
		float wakeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		bool Ready()
		{
			switch (wait)
			{
				case WaitForSeconds _: return Time.time >= wakeTime;
				case Coroutine c: return c.done;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
				default: return true;
			}
		}

		internal void Step()
		{
			frame = Time.frameCount;
			while (!done)
			{
				if (stack.Count == 0) { done = true; return; }
				if (!Ready()) return;
				wait = null;
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { done = true; Debug.LogException(e); return; }
				if (!more) { stack.Pop(); continue; }
				var cur = top.Current;
				if (cur is IEnumerator ie && !(cur is CustomYieldInstruction)) { stack.Push(ie); continue; }
				wait = cur;
				if (cur is WaitForSeconds w) wakeTime = Time.time + w.seconds;
				return;
			}
		}
	}
}
