/*
 * Draws particle trails as ribbons for a UIFXSystem. Play binds the system, texture and material,
 * Stop unbinds the system, and every mesh rebuild turns each trailer's point list into a strip of
 * quads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Util;

[ExecuteInEditMode]
public class UIFXTrail : MaskableGraphic
{
    private UIFXSystem m_sys;
    private Texture2D m_tex;

    public override Texture mainTexture
    {
        get
        {
            return m_tex == null ? s_WhiteTexture : m_tex;
        }
    }

    public void Play(UIFXSystem sys, Texture2D tex, Material mat)
    {
        m_sys = sys;
        m_tex = tex;
        this.material = mat;
    }

    public void Stop()
    {
        m_sys = null;
    }
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        if (m_sys)
        {
            for (var node = m_sys.trailers.First; node != null; node = node.Next)
            {
                Batch(vh, node.Value);
            }
        }
    }

    /// <summary>
    /// Each point adds two vertices on either side of its direction, offset by trail.scale times
    /// its size, with u equal to its age over trail.life: with life 1, a point 0.25 s old gets u
    /// 0.25. Its colour is the point colour times lifeTimeGradient at its time since the first
    /// point. Each pair is joined to the next, so the last point adds no triangles.
    /// </summary>
    void Batch(VertexHelper vh, UITrailer trailer)
    {
        trailer.Update();
        LinkedList<UITrailer.Point> points = trailer.points;
        if (points.Count < 2)
        {
            return;
        }
        var point = points.First;
        UITrailer.Point first = point.Value;
        UITrailer.Point last = first;
        while (point != null)
        {
            last = point.Value;
            float factor = (Time.time - last.time) / m_sys.trail.life;
            var col = last.color * m_sys.trail.lifeTimeGradient.Evaluate((last.time - first.time) / m_sys.trail.life);
            Vector2 v0 = last.position + new Vector2(last.dir.y, -last.dir.x) * m_sys.trail.scale * last.size;
            Vector2 v1 = last.position + new Vector2(-last.dir.y, last.dir.x) * m_sys.trail.scale * last.size;
            int bi = vh.currentVertCount;
            vh.AddVert(v0, col, new Vector2(factor, 0f));
            vh.AddVert(v1, col, new Vector2(factor, 1f));
            if (point != points.Last)
            {
                vh.AddTriangle(bi, bi + 1, bi + 2);
                vh.AddTriangle(bi + 2, bi + 1, bi + 3);
            }

            point = point.Next;
        }
    }
}
