// Stand-in for the Mega Shapes spline asset: shapes of splines through knots, walked linearly from knot to knot.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MegaShape : MonoBehaviour
{
    public List<MegaSpline> splines = new List<MegaSpline>();

    /// <summary>
    /// The point of the shape's splines nearest to p (world space). kn gets the segment index, alpha the
    /// position 0..1 along that spline's length and tangent the segment's world direction. The search is
    /// exact, so iterations is not needed.
    /// </summary>
    public Vector3 FindNearestPointWorld(Vector3 p, int iterations, ref int kn, ref Vector3 tangent, ref float alpha)
    {
        Vector3 best = transform.position;
        float bestDistance = float.MaxValue;
        foreach (MegaSpline spline in splines)
        {
            List<Vector3> points = spline.knots.ConvertAll(k => transform.TransformPoint(k.p));
            float total = MegaSpline.Length(points), walked = 0f;
            for (int i = 0; i < points.Count; i++)
            {
                Vector3 a = points[i];
                Vector3 segment = i + 1 < points.Count ? points[i + 1] - a : Vector3.zero;
                float length = segment.magnitude;
                float t = length > 0f ? Mathf.Clamp01(Vector3.Dot(p - a, segment) / (length * length)) : 0f;
                Vector3 q = a + segment * t;
                float distance = (q - p).sqrMagnitude;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = q;
                    kn = i;
                    tangent = segment.normalized;
                    alpha = total > 0f ? (walked + length * t) / total : 0f;
                }
                walked += length;
            }
        }
        return best;
    }
}

[Serializable]
public class MegaSpline
{
    public List<MegaKnot> knots = new List<MegaKnot>();

    /// <summary>The local point at alpha (0..1 of the length, clamped); k gets the index of the knot starting its segment. type is not needed by a linear walk.</summary>
    public Vector3 Interpolate(float alpha, bool type, ref int k)
    {
        if (knots.Count == 0)
        {
            return Vector3.zero;
        }
        List<Vector3> points = knots.ConvertAll(knot => knot.p);
        float left = Mathf.Clamp01(alpha) * Length(points);
        for (int i = 0; i + 1 < points.Count; i++)
        {
            float length = (points[i + 1] - points[i]).magnitude;
            if (left <= length || i + 2 == points.Count)
            {
                k = i;
                return length > 0f ? Vector3.LerpUnclamped(points[i], points[i + 1], Mathf.Clamp01(left / length)) : points[i];
            }
            left -= length;
        }
        k = 0;
        return points[0];
    }

    internal static float Length(List<Vector3> points)
    {
        float total = 0f;
        for (int i = 0; i + 1 < points.Count; i++)
        {
            total += (points[i + 1] - points[i]).magnitude;
        }
        return total;
    }
}

[Serializable]
public class MegaKnot
{
    public Vector3 p;
}
