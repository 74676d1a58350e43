/*
 * Static helpers that return signed angles in degrees: each takes an unsigned angle from
 * Vector3.Angle and its sign from a dot product with a reference axis.
 */
using System.Linq;
using UnityEngine;

public static class Utils
{
    public static Vector3 GetOrientation(Vector3 Input, Vector3 up, Vector3 right, Vector3 forward)
    {
        Vector3 inputOrientation = Vector3.zero;
        // Mathf.Sign returns 1 for zero, so an input exactly perpendicular to the axis counts as
        // positive.
        inputOrientation.y = Vector3.Angle(Input, forward) * Mathf.Sign(Vector3.Dot(Input, right));
        inputOrientation.z = Vector3.Angle(Input, forward) * Mathf.Sign(Vector3.Dot(Input, up));
        inputOrientation.x = Vector3.Angle(Input, right) * Mathf.Sign(Vector3.Dot(Input, up));
        return inputOrientation;
    }

    public static float AngleBetweenToVectors(Vector3 from, Vector3 to, Vector3 normal)
    {

        // With normal (0,1,0) and from (0,0,1), left is (1,0,0), so to = (1,0,0) gives +90.
        Vector3 left = Vector3.Cross(normal.normalized, from.normalized);
        float unsignedAngle = Vector3.Angle(to.normalized, from.normalized);
        float sign = Mathf.Sign(Vector3.Dot(to.normalized, left));
        return sign * unsignedAngle;
    }

    public static float AngleBetweenToVectorsProjected(Vector3 from, Vector3 to, Vector3 normal)
    {
        // Projecting onto the plane first drops any component along the normal.
        Vector3 projectedFrom = Vector3.ProjectOnPlane(from.normalized, normal).normalized;
        Vector3 projectedTo = Vector3.ProjectOnPlane(to.normalized, normal).normalized;
        Vector3 left = Vector3.Cross(normal.normalized, projectedFrom);
        float unsignedAngle = Vector3.Angle(projectedTo.normalized, projectedFrom.normalized);
        float sign = Mathf.Sign(Vector3.Dot(projectedTo.normalized, left));
        return sign * unsignedAngle;
    }
}
