using UnityEngine;

/// <summary>
/// A quadratic Bezier curve from start to end, pulled towards control.
/// </summary>
public class SGBezier
{
    private Vector3 p0;
    private Vector3 p1;
    private Vector3 p2;

    public SGBezier(Vector3 start, Vector3 control, Vector3 end)
    {
        p0 = start;
        p1 = control;
        p2 = end;
    }

    /// <summary>
    /// The point at t, from 0 at start to 1 at end.
    /// </summary>
    public Vector3 getPointAtTime(float t)
    {
        float u = 1f - t;
        return u * u * p0 + 2f * u * t * p1 + t * t * p2;
    }
}
