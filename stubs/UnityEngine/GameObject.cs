// Stand-in for the Unity engine: GameObject (components, activity, lookups).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_Asset; // part of a loaded prefab: no messages, not in the scene

		/// <summary>
		/// Any value is stored here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform), false)
		{
			foreach (var t in components) AddComponent(t);
		}

		internal GameObject(string name, Type transformType, bool asset)
		{
			this.name = name;
			m_Asset = asset;
			var tr = (Transform)Activator.CreateInstance(transformType, true);
			tr.m_GameObject = this;
			m_Components.Add(tr);
			if (!asset) all.Add(this);
		}

		internal void SetAsset(bool asset)
		{
			if (m_Asset != asset && !m_Destroyed) { if (asset) all.Remove(this); else all.Add(this); }
			m_Asset = asset;
			foreach (var c in transform.m_Children) c.gameObject.SetAsset(asset);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)m_Components[0];
		public bool activeSelf => m_Active;
		public bool activeInHierarchy => m_Active && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool before = activeInHierarchy;
			m_Active = value;
			if (before != activeInHierarchy && !m_Asset) PlayerLoop.Activate(this, value);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (!(transform is RectTransform) && type == typeof(RectTransform)) transform.Replace(new RectTransform());
				return transform;
			}
			// Only the first type of each RequireComponent is added, while Unity adds every type
			// the attribute names.
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (!m_Asset && activeInHierarchy && c is MonoBehaviour mb) mb.Wake();
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (var c in m_Components)
				if (c is T t && !c.m_Destroyed) return t;
			return default;
		}

		public T[] GetComponents<T>()
		{
			var l = new List<T>();
			Collect(l, false, true);
			return l.ToArray();
		}

		internal void Collect<T>(List<T> list, bool children, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (var c in m_Components)
				if (c is T t && !c.m_Destroyed) list.Add(t);
			if (children)
				foreach (var ch in transform.m_Children.ToArray())
					ch.gameObject.Collect(list, true, includeInactive);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			Collect(l, true, includeInactive);
			return l.Count > 0 ? l[0] : default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			Collect(l, true, includeInactive);
			return l.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
		{
			result.Clear();
			Collect(result, true, includeInactive);
		}

		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			for (var t = transform; t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
	}
}
