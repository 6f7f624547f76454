using UnityEngine;

/// <summary>
/// Comparisons of positions and values that are moved towards a target and may never hit it
/// exactly.
/// </summary>
public static class ApproximateEqualityExtensions
{
    /// <summary>
    /// True when the values are no further apart than tolerance, or equal up to float precision.
    /// </summary>
    public static bool IsApproximatelyEqual(this float a, float b, float tolerance)
    {
        return Mathf.Abs(a - b) <= tolerance || Mathf.Approximately(a, b);
    }

    /// <summary>
    /// Compares each axis on its own, so with the default tolerance of 0 the points must match up
    /// to float precision.
    /// </summary>
    public static bool IsApproximatelyEqual(this Vector3 a, Vector3 b, float tolerance = 0)
    {
        return a.x.IsApproximatelyEqual(b.x, tolerance) && a.y.IsApproximatelyEqual(b.y, tolerance) && a.z.IsApproximatelyEqual(b.z, tolerance);
    }
}
