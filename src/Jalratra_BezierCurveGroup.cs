/*
 * A Bezier curve whose control points are this object's children, in order. GetBezierPointScaled
 * gives the point at t (0 to 1) in the group's local space, scaled by the group's scale.
 */
using UnityEngine;

public class Jalratra_BezierCurveGroup : MonoBehaviour
{
    public Vector3 GetBezierPointScaled(float t)
    {
        Vector3[] points = new Vector3[transform.childCount];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = transform.GetChild(i).localPosition;
        }
        // De Casteljau: each pass blends neighbouring points until one remains.
        for (int n = points.Length - 1; n > 0; n--)
        {
            for (int i = 0; i < n; i++)
            {
                points[i] = Vector3.Lerp(points[i], points[i + 1], t);
            }
        }
        return Vector3.Scale(points[0], transform.localScale);
    }
}
