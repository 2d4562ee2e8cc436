/*
 * Draws a jagged line between two transforms every LateUpdate by midpoint displacement. Each
 * segment is split in two with a random offset at its midpoint, the offset halves at each level,
 * and splitting stops once the offset is below detail. The collected points are then fed to the
 * LineRenderer. Nothing is drawn while timeScale is zero or either endpoint is missing, and
 * ExecuteInEditMode makes it run in the editor as well.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
public class Lightning : MonoBehaviour
{
    public Transform start;
    public Transform end;
    public float startOffset = 0f;
    public float endOffset = 0f;
    public float yOffset = 0f;

    /// <summary>
    /// Threshold at which splitting stops; Render raises it to at least 0.01 to keep the recursion
    /// finite.
    /// </summary>
    public float detail = 1f;
    public float displacement = 15f;


    private LineRenderer m_lineRender;

    private List<Vector3> m_points;

    void Awake()
    {
        m_lineRender = GetComponent<LineRenderer>();
        m_points = new List<Vector3>();

    }

    void LateUpdate()
    {
        if (Time.timeScale != 0)
        {
            if (start == null || end == null)
                return;

            Render(start.position, end.position);
        }
    }

    /// <summary>
    /// Only moves the endpoint transforms; the line itself is rebuilt on the next LateUpdate or
    /// ForceUpdate.
    /// </summary>
    public void Draw(Vector3 from, Vector3 to)
    {
        if (start== null || end== null)
        {
            return;
        }
        start.position = from;
        end.position = to;
    }


    void Render(Vector3 start, Vector3 end)
    {
        m_points.Clear();

        Vector3 dir = (end - start).normalized;
        Vector3 s = start + startOffset * dir + Vector3.up * yOffset;
        Vector3 e = end - endOffset * dir + Vector3.up * yOffset;
        // With the defaults (displacement 15, detail 1) the offset halves 15→7.5→3.75→1.875→0.94,
        // giving 16 segments and 17 points; at detail 0.01 it would take 11 halvings, giving 2048
        // segments.
        if (detail < 0.01f)
            detail = 0.01f;
        CollectLinPos(s, e, displacement);
        m_points.Add(e);
        m_lineRender.positionCount = m_points.Count;
        for (int i = 0; i < m_points.Count; i++)
        {
            m_lineRender.SetPosition(i, m_points[i]);
        }
    }

    void CollectLinPos(Vector3 startPos, Vector3 destPos, float displace)
    {
        // Each leaf adds only its start point, so Render appends the final end point after the
        // recursion.
        if (displace < detail)
        {
            m_points.Add(startPos);
        }
        else
        {
            float midX = (startPos.x + destPos.x) / 2f;
            float midY = (startPos.y + destPos.y) / 2f;
            float midZ = (startPos.z + destPos.z) / 2f;
            // Add a random offset
            midX += (UnityEngine.Random.value - 0.5f) * displace;
            midY += (UnityEngine.Random.value - 0.5f) * displace;
            midZ += (UnityEngine.Random.value - 0.5f) * displace;
            Vector3 midPos = new Vector3(midX, midY, midZ);
            // Divide the segment into two and call recursively
            CollectLinPos(startPos, midPos, displace / 2);
            CollectLinPos(midPos, destPos, displace / 2);
        }
    }

    public void ForceUpdate()
    {
        LateUpdate();
    }
}
