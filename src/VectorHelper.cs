/*
 * Geometric tests used by TransformHelper: whether a target lies in front of a direction, within a
 * radius, or within a viewing angle. Each test has a variant that zeroes y on every vector first.
 */
using UnityEngine;

using Object = UnityEngine.Object;

public static class VectorHelper
{
    public static Vector3 YZero(this Vector3 v)
    {
        Vector3 result = v;
        result.y = 0;
        return result;
    }
		
    public static bool CheckFront(this Vector3 position, Vector3 direction, Vector3 targetPosition)
    {
        Vector3 targetDirection = targetPosition - position;
        float dotResult = Vector3.Dot(direction, targetDirection);
        // The test is inclusive: a target exactly to the side (dot product 0), or at the position
        // itself, counts as in front.
        return dotResult >= 0;
    }

    public static bool CheckFrontYZero(this Vector3 position, Vector3 direction, Vector3 targetPosition)
    {
        return position.YZero().CheckFront(direction.YZero(), targetPosition.YZero());
    }

    public static bool CheckRadius(this Vector3 position, Vector3 targetPosition, float radius)
    {
        // Squared lengths avoid a square root. The test is strict, so with radius 2 a target
        // exactly 2 away gives 4 < 4, which is false.
        return (targetPosition - position).sqrMagnitude < radius * radius;
    }

    public static bool CheckRadiusYZero(this Vector3 position, Vector3 targetPosition, float radius)
    {
        return position.YZero().CheckRadius(targetPosition.YZero(), radius);
    }

    public static bool CheckFieldOfView(this Vector3 position, Vector3 direction, Vector3 targetPosition, float fov)
    {
        Vector3 targetDirection = targetPosition - position;
        float targetAngle = Vector3.Angle(direction, targetDirection);

        // Vector3.Angle returns 0 to 180 degrees and the comparison is strict, so an fov of 90
        // excludes a target exactly to the side.
        if (targetAngle < fov)
        {
            return true;
        }
    
        return false;
    }

    public static bool CheckFieldOfViewYZero(this Vector3 position, Vector3 direction, Vector3 targetPosition, float fov)
    {
        return position.YZero().CheckFieldOfView(direction.YZero(), targetPosition.YZero(), fov);
    }
}
