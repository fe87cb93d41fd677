using UnityEngine;

namespace LorvaTor
{
    public static class MathUtils
    {
        // The point of the line through lineA and lineB that is the nearest to point
        public static Vector3 ProjectPointOnLine(Vector3 point, Vector3 lineA, Vector3 lineB)
        {
            Vector3 direction = lineB - lineA;
            float lengthSquared = direction.sqrMagnitude;
            if (lengthSquared == 0)
            {
                return lineA;
            }
            return lineA + direction * (Vector3.Dot(point - lineA, direction) / lengthSquared);
        }

        // False when the line is parallel to the plane
        public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineDirection, Vector3 planeNormal, Vector3 planePoint)
        {
            intersection = Vector3.zero;
            float along = Vector3.Dot(lineDirection, planeNormal);
            if (Mathf.Approximately(along, 0))
            {
                return false;
            }

            intersection = linePoint + lineDirection * (Vector3.Dot(planePoint - linePoint, planeNormal) / along);
            return true;
        }
    }
}
