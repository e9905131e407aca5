// Stands in for LeanTween's LTBezierPath: cubic bezier curves, four points each, in LeanTween's order
// (start, control of the end, control of the start, end); point(ratio) runs over the curves one after another.
using UnityEngine;

public class LTBezierPath
{
    private readonly Vector3[] pts;

    public LTBezierPath(Vector3[] pts)
    {
        this.pts = pts;
    }

    public Vector3 point(float ratio)
    {
        int curves = pts.Length / 4;
        float t = ratio * curves;
        int i = (int)t;
        if (i > curves - 1)
        {
            i = curves - 1;
        }
        t -= i;

        Vector3 p0 = pts[i * 4];
        Vector3 p1 = pts[i * 4 + 2];
        Vector3 p2 = pts[i * 4 + 1];
        Vector3 p3 = pts[i * 4 + 3];
        float u = 1f - t;
        return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
    }
}
