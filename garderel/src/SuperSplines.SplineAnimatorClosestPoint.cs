/*
 * Each frame puts this object on the spline at the point nearest target, shifted by offset along
 * the curve parameter, and turns it to match the spline's orientation there. WrapValue folds the
 * shifted parameter back into 0..1 according to wMode.
 */
using UnityEngine;

[AddComponentMenu("SuperSplines/Animation/Closest Point Animator")]
public class SplineAnimatorClosestPoint : MonoBehaviour
{

    public Spline spline;
    public WrapMode wMode = WrapMode.Clamp;
    public int iterations = 5;
    public float diff = 0.5f;
    public Transform target;
    public float offset;

    private void Update()
    {
        if (target == null || spline == null)
            return;

        // Loop or Default turns 0.9 + 0.3 = 1.2 into 0.2, PingPong turns 1.2 into 0.8, and Clamp
        // gives 1.
        float t = WrapValue(spline.GetClosestPointParam(target.position, iterations) + offset, 0, 1, wMode);
        transform.position = spline.GetPositionOnSpline(t);
        transform.rotation = spline.GetOrientationOnSpline(t);
    }

    private float WrapValue(float v, float start, float end, WrapMode wMode)
    {
        switch (wMode)
        {
            case WrapMode.Clamp:
            case WrapMode.ClampForever:
                return Mathf.Clamp(v, start, end);
            case WrapMode.Default:
            case WrapMode.Loop:
                return Mathf.Repeat(v, end - start) + start;
            case WrapMode.PingPong:
                return Mathf.PingPong(v, end - start) + start;
            default:
                return v;
        }
    }



}
