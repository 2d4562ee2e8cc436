// Stand-in for the Unity engine: Transform (hierarchy, positions, rotations, scales, matrices).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		[SerializeField] internal Vector3 m_LocalPosition;
		[SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
		[SerializeField] internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public bool hasChanged { get; set; } = true;

		internal void Changed()
		{
			hasChanged = true;
			foreach (var c in m_Children) c.Changed();
		}

		public virtual Vector3 localPosition { get => m_LocalPosition; set { m_LocalPosition = value; Changed(); } }
		public Quaternion localRotation { get => m_LocalRotation; set { m_LocalRotation = value; Changed(); } }
		public Vector3 localScale { get => m_LocalScale; set { m_LocalScale = value; Changed(); } }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => m_Parent == null ? localPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(localPosition);
			set => localPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value);
		}

		public Quaternion rotation
		{
			get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
			set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				var s = localScale;
				var inv = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Inv(s.x), Inv(s.y), Inv(s.z)))
					* Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(localRotation), Vector3.one)
					* Matrix4x4.TRS(-localPosition, Quaternion.identity, Vector3.one);
				return m_Parent == null ? inv : inv * m_Parent.worldToLocalMatrix;
			}
		}

		static float Inv(float f) => f == 0 ? 0 : 1 / f;

		public Transform parent { get => m_Parent; set => SetParent(value, true); }
		public int childCount => m_Children.Count;
		public Transform GetChild(int index) => m_Children[index];
		public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

		public void SetAsLastSibling()
		{
			// A root transform stays where it is in this stub; Unity moves it to the end of the
			// scene's root objects.
			if (m_Parent == null) return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Add(this);
		}

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool before = gameObject.activeInHierarchy;
			Attach(p);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(scale.x * Inv(ps.x), scale.y * Inv(ps.y), scale.z * Inv(ps.z));
			}
			Changed();
			gameObject.SetAsset(p != null && p.gameObject.m_Asset);
			if (before != gameObject.activeInHierarchy && !gameObject.m_Asset) PlayerLoop.Activate(gameObject, !before);
		}

		internal void Attach(Transform p)
		{
			m_Parent?.m_Children.Remove(this);
			m_Parent = p;
			p?.m_Children.Add(this);
		}

		// Find by path "a/b/c", direct children at each step, inactive ones included.
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				Transform next = null;
				foreach (var c in t.m_Children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		// AddComponent<RectTransform> on a GameObject with a plain Transform swaps it, keeping place and children.
		internal void Replace(Transform n)
		{
			n.m_GameObject = m_GameObject;
			n.m_Parent = m_Parent;
			n.localPosition = m_LocalPosition;
			n.m_LocalRotation = m_LocalRotation;
			n.m_LocalScale = m_LocalScale;
			if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = n;
			foreach (var c in m_Children) { c.m_Parent = n; n.m_Children.Add(c); }
			m_GameObject.m_Components[0] = n;
		}
	}
}
