// Stands in for the SuperSplines Spline and the FESpline components: here a spline is the polyline through its child transforms, in order.
using UnityEngine;

public class Spline : MonoBehaviour
{
    public Vector3 GetPositionOnSpline(float param)
    {
        int n = transform.childCount;
        if (n < 2)
            return n == 0 ? transform.position : transform.GetChild(0).position;
        float f = Mathf.Clamp01(param) * (n - 1);
        int i = Mathf.Min((int)f, n - 2);
        Vector3 a = transform.GetChild(i).position;
        return a + (transform.GetChild(i + 1).position - a) * (f - i);
    }

    public Quaternion GetOrientationOnSpline(float param)
    {
        Vector3 d = GetPositionOnSpline(param + 0.001f) - GetPositionOnSpline(param - 0.001f);
        return d.sqrMagnitude > 0 ? Quaternion.LookRotation(d, Vector3.up) : transform.rotation;
    }

    // Exact on a polyline, so iterations is not needed.
    public float GetClosestPointParam(Vector3 point, int iterations)
    {
        int n = transform.childCount;
        float best = 0, bestDist = float.MaxValue;
        for (int i = 0; i + 1 < n; i++)
        {
            Vector3 a = transform.GetChild(i).position;
            Vector3 d = transform.GetChild(i + 1).position - a;
            float t = d.sqrMagnitude > 0 ? Mathf.Clamp01(Vector3.Dot(point - a, d) / d.sqrMagnitude) : 0;
            float dist = (a + d * t - point).sqrMagnitude;
            if (dist < bestDist)
            {
                bestDist = dist;
                best = (i + t) / (n - 1);
            }
        }
        return best;
    }
}

public class FESpline : MonoBehaviour
{
}
