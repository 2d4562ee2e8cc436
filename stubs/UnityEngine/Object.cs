// Stand-in for the Unity engine: UnityEngine.Object (null after Destroy, Instantiate as a deep copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { DontSave = 52 }

	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get => m_Name; set => m_Name = value; }
		public HideFlags hideFlags { get; set; }

		static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// Destroyed objects compare equal to null at once; their removal (OnDisable, OnDestroy, detaching) runs at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			// The object, and for a GameObject its components and whole child tree, test as null
			// from this call on, unlike Unity, where they keep comparing non-null until the
			// deferred destroy actually runs.
			PlayerLoop.MarkDestroyed(obj);
			PlayerLoop.destroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj == null) return;
			PlayerLoop.MarkDestroyed(obj);
			PlayerLoop.Remove(obj);
		}

		// No scene is ever unloaded here, so every object already outlives scene loads.
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var go in GameObject.all.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go.m_Components)
					if (c is T t && !c.m_Destroyed) return t;
			}
			return null;
		}

		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				// A non-scene object gets only a shallow member copy here, so lists and other
				// reference fields are shared with the original; Unity's Instantiate copies the
				// serialised data instead.
				var copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return (T)copy;
			}
			var map = new Dictionary<object, object>();
			var pairs = new List<Component>();
			var clone = CloneTree(go, map, pairs);
			foreach (var c in pairs) CopyFields(c, map[c], map);
			clone.name = go.name + "(Clone)";
			if (parent != null) clone.transform.SetParent(parent, false);
			clone.SetAsset(false);
			if (clone.activeInHierarchy) PlayerLoop.Activate(clone, true);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> pairs)
		{
			var dst = new GameObject(src.name, src.transform.GetType(), true);
			dst.m_Active = src.m_Active;
			dst.layer = src.layer;
			dst.hideFlags = src.hideFlags;
			map[src] = dst;
			foreach (var c in src.m_Components)
			{
				if (c.m_Destroyed) continue;
				var d = c is Transform ? dst.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform)) { d.m_GameObject = dst; dst.m_Components.Add(d); }
				map[c] = d;
				pairs.Add(c);
			}
			foreach (var child in src.transform.m_Children)
				if (!child.m_Destroyed)
					CloneTree(child.gameObject, map, pairs).transform.Attach(dst.transform);
			return dst;
		}

		static readonly object Keep = new object();

		// Copies what Unity serialises: public and [SerializeField] fields; Object references inside the copy point into the copy.
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
					var v = CopyValue(f.GetValue(src), map);
					if (v != Keep) f.SetValue(dst, v);
				}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map); na.SetValue(e == Keep ? null : e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) { var c = CopyValue(e, map); nl.Add(c == Keep ? null : c); }
				return nl;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && !(t.Namespace ?? "").StartsWith("System"))
			{
				var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, map);
				return n;
			}
			return Keep;
		}
	}
}
