/*
 * Draws a given mesh as a UI graphic. Vertices and triangles are copied, each UV is scaled and
 * shifted into the uv rectangle, and every vertex takes the graphic colour. The texture falls back
 * to white when none is set, and the setters mark the graphic dirty so the canvas rebuilds it.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 将图形绘制到graphic上面
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class GuiGeometry : MaskableGraphic
{
    [HideInInspector][SerializeField] private Mesh m_mesh;                      // 图元
    [HideInInspector][SerializeField] private Texture m_tex;                    // 贴图
    /// <summary>
    /// Scale and offset for UV coordinates; the default leaves them unchanged, while (0.5, 0, 0.5,
    /// 1) maps u from 0..1 to 0.5..1.
    /// </summary>
    [HideInInspector][SerializeField] private Rect m_uvRect = new Rect(0, 0, 1, 1);// UV偏移量

    public override Texture mainTexture
    {
        get
        {
            if (m_tex == null)
                return s_WhiteTexture;
            return m_tex;
        }
    }

    [Obsolete]
    protected override void OnPopulateMesh(Mesh m)
    {
        m.Clear();

        if (m_mesh != null)
        {
            m.vertices = m_mesh.vertices;
            m.triangles = m_mesh.triangles;

            var um = m_mesh.uv; var lenUm = um.Length;
            for (var i = 0; i < lenUm; i++)
                um[i] = m_uvRect.size * um[i] + m_uvRect.position;
            m.uv = um;

            var ucs = new Color[lenUm];
            for (var i = 0; i < ucs.Length; i++)
                ucs[i] = this.color;

            m.colors = ucs;
        }
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();

        if (m_mesh != null)
        {
            var vs = m_mesh.vertices;
            var uvs = m_mesh.uv;

            for (var i = 0; i < vs.Length; i++)
            {
                // Reads uvs[i] for every vertex, so the mesh needs one UV per vertex.
                vh.AddVert(vs[i], this.color, m_uvRect.size * uvs[i] + m_uvRect.position);
            }

            var ts = m_mesh.triangles;
            // Triangle indices are taken in threes; a leftover one or two are dropped by the
            // integer division.
            for (var i = 0; i < ts.Length / 3; ++i)
            {
                vh.AddTriangle(ts[i * 3], ts[i * 3 + 1], ts[i * 3 + 2]);
            }
        }
    }

    public void Redraw()
    {
        this.SetAllDirty();
    }

    public Texture tex
    {
        get { return m_tex; }
        set
        {
            if (m_tex == value)
                return;

            m_tex = value;
            this.SetAllDirty();
        }
    }

    public Mesh mesh
    {
        get { return m_mesh; }
        set
        {
            // There is no equality check here, so assigning the same mesh again after editing it
            // still triggers a rebuild.
            m_mesh = value;
            this.SetAllDirty();
        }
    }

    public Rect uvOffset
    {
        get { return m_uvRect; }
        set
        {
            if (m_uvRect == value)
                return;

            m_uvRect = value;
            this.SetAllDirty();
        }
    }
}
