/*
 * Transform wrappers over VectorHelper's position tests that pass in the transform's world
 * position and forward vector. The YZero forms flatten every vector onto the horizontal plane, so
 * height differences are ignored.
 */
using UnityEngine;

using Object = UnityEngine.Object;

public static class TransformHelper
{
	public static bool CheckFront(this Transform transform, Vector3 targetPosition)
	{
		return transform.position.CheckFront(transform.forward, targetPosition);
	}

	public static bool CheckFrontYZero(this Transform transform, Vector3 targetPosition)
	{
		return transform.position.CheckFrontYZero(transform.forward, targetPosition);
	}

	public static bool CheckRadius(this Transform transform, Vector3 targetPosition, float radius)
	{
		return transform.position.CheckRadius(targetPosition, radius);
	}

	public static bool CheckRadiusYZero(this Transform transform, Vector3 targetPosition, float radius)
	{
		return transform.position.CheckRadiusYZero(targetPosition, radius);
	}

	public static bool CheckFieldOfView(this Transform transform, Vector3 targetPosition, float maxDistance, float fovAngle)
	{
		// The cheap squared-distance test runs first, and && skips the angle test when the target
		// is out of range. fovAngle is measured from forward to the target, so it acts as a
		// half-angle: 45 admits a 90-degree cone.
		return transform.position.CheckRadius(targetPosition, maxDistance) 
            && transform.position.CheckFieldOfView(transform.forward, targetPosition, fovAngle);
	}

	public static bool CheckFieldOfViewYZero(this Transform transform, Vector3 targetPosition, float maxDistance, float fovAngle)
	{
        return transform.position.CheckRadiusYZero(targetPosition, maxDistance) &&
               transform.position.CheckFieldOfViewYZero(transform.forward, targetPosition, fovAngle);
	}
}
