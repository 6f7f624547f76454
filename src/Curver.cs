using UnityEngine;

/// <summary>
/// Turns a few points into a smooth line that passes through every one of them.
/// </summary>
public class Curver
{
    /// <summary>
    /// Catmull-Rom curve through the points: each stretch between two points is split into
    /// smoothness steps, and the last point ends the curve. Three points with smoothness 10 give
    /// 21 points. The end points are repeated as their own outer neighbours.
    /// </summary>
    public static Vector3[] MakeSmoothCurve(Vector3[] arrayToCurve, float smoothness)
    {
        int steps = Mathf.Max(1, (int)smoothness);
        int last = arrayToCurve.Length - 1;
        Vector3[] curve = new Vector3[last * steps + 1];

        for (int i = 0; i < last; i++)
        {
            Vector3 p0 = arrayToCurve[Mathf.Max(i - 1, 0)];
            Vector3 p1 = arrayToCurve[i];
            Vector3 p2 = arrayToCurve[i + 1];
            Vector3 p3 = arrayToCurve[Mathf.Min(i + 2, last)];

            for (int s = 0; s < steps; s++)
            {
                float t = (float)s / steps;
                float t2 = t * t;
                float t3 = t2 * t;
                curve[i * steps + s] = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
            }
        }

        curve[last * steps] = arrayToCurve[last];
        return curve;
    }
}
