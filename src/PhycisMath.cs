/*
 * Static helpers for motion and quadratic math: speed and direction between two positions, a
 * discriminant and the larger quadratic root.
 */
using UnityEngine;

public class PhycisMath
{
    public static float GetSpeed(Vector3 lastPos, Vector3 newPs, float time)
    {
        if (time == 0)
            return 0;

        return Vector3.Distance(lastPos, newPs) / time;
    }

    public static Vector3 GetDir(Vector3 lastPos, Vector3 newPs)
    {
        return (newPs - lastPos).normalized;
    }



    public static float GetDelta(float a, float b, float c)
    {
        return b * b - 4 * a * c;
    }

    public static float GetRad(float dis, float angle)
    {
        return -5 * dis * Mathf.Cos(angle * Mathf.Deg2Rad);
    }

    public static float GetPom(float a, float b)
    {
        return 1f - Mathf.Pow(a, b);
    }

    /// <summary>
    /// Returns the larger root: a=1, b=-3, d=1 gives roots 2 and 1, so the result is 2; a negative
    /// d yields NaN.
    /// </summary>
    public static float GetSqrtOfMath(float a, float b, float d)
    {
        var min = (-b + Mathf.Sqrt(d)) / (2 * a);
        var ret = (-b - Mathf.Sqrt(d)) / (2 * a);

        return min > ret ? min : ret;
    }

    public Vector3 GetHitPoint()
    {
        return Vector3.zero;
    }
}
