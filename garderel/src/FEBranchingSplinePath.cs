/*
 * Pairs a spline with a direction of travel along it; every constructor defaults the direction to
 * Forwards unless one is passed in.
 */
using UnityEngine;

public class FEBranchingSplinePath
{
    public enum Direction { Forwards, Backwards };
    public FESpline spline;
    public Direction direction;

    /// <summary>
    /// Protected, so only subclasses can build a path with no spline.
    /// </summary>
    protected FEBranchingSplinePath()
    {
        spline = null;
        direction = Direction.Forwards;
    }

    public FEBranchingSplinePath(FESpline spline)
    {
        this.spline = spline;
        this.direction = Direction.Forwards;
    }

    public FEBranchingSplinePath(FESpline spline, Direction direction)
    {
        this.spline = spline;
        this.direction = direction;
    }
}
