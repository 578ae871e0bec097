using System;
using FluffyUnderware.Curvy;
using UnityEngine;

/// <summary>
/// The thief in police mode: roams its spline looking for police, then, once escaping, runs along
/// the spline away from its target. Contact with the target is reported through onCollision.
/// </summary>
public class VehicleThiefAI : VehicleAI
{
    public enum State
    {
        FindPolice,
        Escaping
    }

    public Transform target;
    public CurvySpline spline;

    /// <summary>
    /// Height of the car; the sight line to it aims at half of this.
    /// </summary>
    public float height = 1.5f;
    public float antiRoll = .3f;

    public float roamSpeed = 12f;
    public float escapeSpeed = 40f;

    /// <summary>
    /// While escaping, the thief turns back once its target is this many metres ahead on its way,
    /// and no more than turnBackAngle degrees off it.
    /// </summary>
    public float turnBackDistance = 10f;
    public float turnBackAngle = 30f;

    public State thiefState { get; private set; }

    /// <summary>
    /// (relativeSpeed, collisionEnter): raised on first contact with the target and every physics
    /// step it stays in contact.
    /// </summary>
    public event Action<float, bool> onCollision;

    bool running;
    int direction = 1;

    public void SetThiefState(State state)
    {
        thiefState = state;
    }

    public void StartAI()
    {
        running = true;
    }

    void Update()
    {
        if (!running || controller == null || spline == null)
        {
            return;
        }
        ApplySetup();
        if (overrideControllerSetup)
        {
            controller.antiRoll = antiRoll;
        }

        float tf;
        Vector3 nearest;
        Vector3 point = PointAhead(spline, transform.position, direction, out tf, out nearest);

        if (thiefState == State.Escaping && target != null)
        {
            // The target is ahead on the way: run the other way along the spline.
            Vector3 way = point - spline.transform.TransformPoint(nearest);
            Vector3 toTarget = target.position - transform.position;
            if (Vector3.Dot(way.normalized, toTarget) > turnBackDistance && Vector3.Angle(way, toTarget) < turnBackAngle)
            {
                direction = -direction;
                point = PointAhead(spline, transform.position, direction, out tf, out nearest);
            }
        }
        DriveTo(point, thiefState == State.Escaping ? escapeSpeed : roamSpeed);
    }

    void OnCollisionEnter(Collision collision)
    {
        RaiseCollision(collision, true);
    }

    void OnCollisionStay(Collision collision)
    {
        RaiseCollision(collision, false);
    }

    void RaiseCollision(Collision collision, bool collisionEnter)
    {
        Car other = collision.gameObject.GetComponentInParent<Car>();
        if (onCollision != null && other != null && other.transform == target)
        {
            onCollision(collision.relativeVelocity.magnitude, collisionEnter);
        }
    }
}
