// Stand-in for Megafiers' MegaShapeLine: a line shape of Bezier splines whose tube follows the first TubeLength of each spline.
using System.Collections.Generic;
using UnityEngine;

public class MegaShapeLine : MonoBehaviour
{
    const int StepsPerSegment = 16;

    // A new line shape is one spline of two knots.
    public List<MegaSpline> splines = new List<MegaSpline> { new MegaSpline() };
    public float TubeLength = 1f;

    // The tube's centre line in local space, one list per spline (nothing is drawn).
    List<List<Vector3>> tubePaths = new List<List<Vector3>>();

    public void ResetMesh() { tubePaths.Clear(); }

    public void BuildTubeMesh()
    {
        tubePaths.Clear();
        foreach (MegaSpline spline in splines)
        {
            var path = new List<Vector3>();
            int steps = Mathf.Max(1, (spline.knots.Count - 1) * StepsPerSegment);
            int last = Mathf.RoundToInt(Mathf.Clamp01(TubeLength) * steps);
            for (int i = 0; i <= last && spline.knots.Count > 0; i++) path.Add(spline.Interpolate((float)i / steps));
            tubePaths.Add(path);
        }
    }
}

[System.Serializable]
public class MegaSpline
{
    const int StepsPerSegment = 16;

    public List<MegaKnot> knots = new List<MegaKnot>
    {
        new MegaKnot { p = Vector3.zero, invec = Vector3.zero, outvec = Vector3.zero },
        new MegaKnot { p = Vector3.forward, invec = Vector3.forward, outvec = Vector3.forward }
    };
    public float length;

    // The point at alpha (0..1) along the knots: each segment is a cubic Bezier from p through outvec and the next invec.
    internal Vector3 Interpolate(float alpha)
    {
        if (knots.Count < 2) return knots.Count == 1 ? knots[0].p : Vector3.zero;
        float s = Mathf.Clamp01(alpha) * (knots.Count - 1);
        int k = Mathf.Min((int)s, knots.Count - 2);
        float t = s - k, u = 1f - t;
        MegaKnot a = knots[k], b = knots[k + 1];
        return u * u * u * a.p + 3f * u * u * t * a.outvec + 3f * u * t * t * b.invec + t * t * t * b.p;
    }

    // The length of the curve, summed over short straight steps.
    public float CalcLength()
    {
        length = 0f;
        int steps = Mathf.Max(1, (knots.Count - 1) * StepsPerSegment);
        Vector3 previous = Interpolate(0f);
        for (int i = 1; i <= steps; i++)
        {
            Vector3 point = Interpolate((float)i / steps);
            length += Vector3.Distance(previous, point);
            previous = point;
        }
        return length;
    }
}

[System.Serializable]
public class MegaKnot
{
    public Vector3 p;
    public Vector3 invec;
    public Vector3 outvec;
}
