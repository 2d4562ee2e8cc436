// Stands in for the Unity engine (UnityEngine.UI): graphics whose mesh is rebuilt once a frame after they are marked dirty.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        protected static Texture2D s_WhiteTexture = new Texture2D(1, 1);
        static readonly List<Graphic> s_dirty = new List<Graphic>();

        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
        [SerializeField] Material m_Material;
        /// <summary>
        /// This is null when nothing is set, unlike Unity, which falls back to the default UI
        /// material.
        /// </summary>
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public virtual Texture mainTexture { get { return s_WhiteTexture; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // The mesh of the last rebuild.
        public VertexHelper vertexHelper { get; } = new VertexHelper();

        /// <summary>
        /// Only the mesh is queued; the layout and material dirtying that Unity also does has no
        /// counterpart here.
        /// </summary>
        public virtual void SetAllDirty() { SetVerticesDirty(); }

        public virtual void SetVerticesDirty()
        {
            if (!s_dirty.Contains(this)) s_dirty.Add(this);
        }

        protected override void OnEnable() { SetAllDirty(); }

        // The first graphic to get LateUpdate rebuilds every dirty one.
        void LateUpdate()
        {
            // Because the rebuild happens inside LateUpdate, a graphic dirtied by a later
            // LateUpdate waits a frame. Unity rebuilds when the canvas renders, after all
            // LateUpdates.
            var dirty = s_dirty.ToArray();
            s_dirty.Clear();
            foreach (var g in dirty)
                if (g && g.IsActive()) g.Rebuild();
        }

        void Rebuild()
        {
            vertexHelper.Clear();
            OnPopulateMesh(vertexHelper);
            foreach (var effect in GetComponents<BaseMeshEffect>()) effect.ModifyMesh(vertexHelper);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform.rect;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        [System.Obsolete]
        protected virtual void OnPopulateMesh(Mesh m) { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    public class VertexHelper
    {
        public readonly List<UIVertex> vertices = new List<UIVertex>();
        public readonly List<int> triangles = new List<int>();

        public int currentVertCount { get { return vertices.Count; } }

        public void Clear() { vertices.Clear(); triangles.Clear(); }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        }

        public void AddTriangle(int idx0, int idx1, int idx2) { triangles.Add(idx0); triangles.Add(idx1); triangles.Add(idx2); }

        // One vertex per triangle corner.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (var i in triangles) stream.Add(vertices[i]);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            foreach (var v in verts) { triangles.Add(vertices.Count); vertices.Add(v); }
        }
    }
}
