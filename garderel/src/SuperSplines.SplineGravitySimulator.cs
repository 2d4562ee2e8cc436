/*
 * Pulls a Rigidbody towards the nearest point on a spline with an inverse-square force, in place
 * of Unity's own gravity, which Start turns off.
 */
using UnityEngine;

[AddComponentMenu("SuperSplines/Animation/Gravity Animator")]
public class SplineGravitySimulator : MonoBehaviour
{
    public Spline spline;
    public float gravityConstant = 9.81f;
    public int iterations = 5;

    void Start()
    {
        GetComponent<Rigidbody>().useGravity = false;
    }

    void FixedUpdate()
    {
        if (GetComponent<Rigidbody>() == null || spline == null)
            return;

        float t = spline.GetClosestPointParam(GetComponent<Rigidbody>().position, iterations);
        Vector3 forceDir = spline.GetPositionOnSpline(t) - GetComponent<Rigidbody>().position;
        // forceDir divided by its length cubed is the unit direction over the distance squared. At
        // 2 units, with gravityConstant 9.81 and mass 1, the force is 9.81 / 4 ≈ 2.45.
        Vector3 finalForce = forceDir * Mathf.Pow(forceDir.magnitude, -3) * gravityConstant * GetComponent<Rigidbody>().mass;
        GetComponent<Rigidbody>().AddForce(finalForce);
    }
}
