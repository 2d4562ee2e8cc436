/*
 * Adds a position on the curve, parameter, to a spline path. Forward reads the direction as a
 * bool, and the third constructor turns a bool back into a direction.
 */
using UnityEngine;

public class FEBranchingSplineParameter : FEBranchingSplinePath
{
    public float parameter;

    public bool Forward
    {
        get { return this.direction == Direction.Forwards; }
    }

    /// <summary>
    /// Implicitly chains to the protected base constructor, which sets the same null spline and
    /// Forwards defaults first.
    /// </summary>
    public FEBranchingSplineParameter()
    {
        this.spline = null;
        this.parameter = 0;
        this.direction = Direction.Forwards;
    }

    public FEBranchingSplineParameter(FESpline spline, float parameter)
    {
        this.spline = spline;
        this.parameter = parameter;
        this.direction = Direction.Forwards;
    }

    public FEBranchingSplineParameter(FESpline spline, float parameter, bool forward)
    {
        this.spline = spline;
        this.parameter = parameter;
        this.direction = forward ? Direction.Forwards : Direction.Backwards;
    }
}
