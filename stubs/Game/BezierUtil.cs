// Stand-in for the client's curve helper: a point on a quadratic Bezier curve.
using UnityEngine;

public static class BezierUtil
{
    public static Vector3 CalculateQuadraticPoint(float t, Vector3 start, Vector3 control, Vector3 end)
    {
        float u = 1 - t;
        return start * (u * u) + control * (2 * u * t) + end * (t * t);
    }
}
