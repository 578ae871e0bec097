using EVP;
using FluffyUnderware.Curvy;
using UnityEngine;

/// <summary>
/// Driving shared by the AI cars: finds a point on a spline ahead of the car and steers its
/// VehicleController there, at a speed that drops in turns.
/// </summary>
public abstract class VehicleAI : MonoBehaviour
{
    public VehicleController controller;

    /// <summary>
    /// When set, tireFriction and forceCurveShape (the difficulty level) replace the controller's own.
    /// </summary>
    public bool overrideControllerSetup = true;
    public float tireFriction = 1f;
    public float forceCurveShape = .5f;

    /// <summary>
    /// Metres ahead of the nearest spline point to aim at, plus half a metre per m/s of speed.
    /// </summary>
    public float lookAhead = 8f;

    protected void ApplySetup()
    {
        if (overrideControllerSetup)
        {
            controller.tireFriction = tireFriction;
            controller.forceCurveShape = forceCurveShape;
        }
    }

    /// <summary>
    /// World point on the spline ahead of the point nearest to 'from', going with the spline
    /// (direction 1) or against it (-1). Gives the nearest TF and point (spline space) too.
    /// </summary>
    protected Vector3 PointAhead(CurvySpline spline, Vector3 from, int direction, out float tf, out Vector3 nearest)
    {
        tf = spline.GetNearestPointTF(GameObjectHelper.ToLocalPosition(spline, from), out nearest);
        float distance = spline.TFToDistance(tf) + direction * (lookAhead + Mathf.Abs(controller.speed) * .5f);
        return spline.transform.TransformPoint(spline.Interpolate(spline.DistanceToTF(distance)));
    }

    /// <summary>
    /// Steers toward the point and holds topSpeed (m/s), down to 30% when the point is 90 degrees
    /// or more off the nose.
    /// </summary>
    protected void DriveTo(Vector3 point, float topSpeed)
    {
        Vector3 local = transform.InverseTransformPoint(point);
        float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
        controller.steerInput = Mathf.Clamp(angle / Mathf.Max(controller.maxSteerAngle, 1f), -1f, 1f);

        float wanted = topSpeed * Mathf.Lerp(1f, .3f, Mathf.Abs(angle) / 90f);
        float speed = controller.speed;
        controller.throttleInput = speed < wanted ? Mathf.Clamp01((wanted - speed) * .5f) : 0f;
        controller.brakeInput = speed > wanted + 2f ? Mathf.Clamp01((speed - wanted) * .2f) : 0f;
        controller.handbrakeInput = 0f;
    }

    protected void Stop()
    {
        controller.throttleInput = 0f;
        controller.steerInput = 0f;
        controller.handbrakeInput = 0f;
        controller.brakeInput = 1f;
    }
}
