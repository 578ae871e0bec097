using FluffyUnderware.Curvy;
using UnityEngine;

/// <summary>
/// A police car: patrols its circuit until told to chase, then drives at its target. It sees the
/// target within sightRange and viewAngle when no building stands between them.
/// </summary>
public class VehiclePoliceAI : VehicleAI
{
    public enum State
    {
        Patrol,
        Chase
    }

    public CurvySpline patrolCircuit;
    public Transform target;
    public State policeState = State.Patrol;

    public float patrolSpeed = 11f;
    public float chaseSpeed = 45f;

    public float sightRange = 80f;
    /// <summary>
    /// Full width of the view cone, in degrees, around the car's forward direction.
    /// </summary>
    public float viewAngle = 150f;
    /// <summary>
    /// Height above both cars of the sight line, so it clears the cars' own bodies.
    /// </summary>
    public float eyeHeight = 1f;

    bool running;

    public void StartAI()
    {
        running = true;
    }

    public void StartChase()
    {
        policeState = State.Chase;
    }

    /// <summary>
    /// Back to patrol: the car heads for the nearest point of its circuit.
    /// </summary>
    public void EndChase()
    {
        policeState = State.Patrol;
    }

    public bool CanSeeTarget()
    {
        if (target == null)
        {
            return false;
        }
        Vector3 eye = transform.position + Vector3.up * eyeHeight;
        Vector3 toTarget = target.position + Vector3.up * eyeHeight - eye;
        float distance = toTarget.magnitude;
        if (distance > sightRange || Vector3.Angle(transform.forward, toTarget) > viewAngle * .5f)
        {
            return false;
        }
        RaycastHit hit;
        if (Physics.Raycast(new Ray(eye, toTarget / distance), out hit, distance, LayerMask.GetMask(new string[] { "Building", "Vehicle" })))
        {
            // The first thing on the line is the target (or another car): only a building blocks.
            return hit.collider.gameObject.layer != LayerMask.NameToLayer("Building");
        }
        return true;
    }

    void Update()
    {
        if (!running || controller == null)
        {
            return;
        }
        ApplySetup();

        if (policeState == State.Chase && target != null)
        {
            DriveTo(target.position, chaseSpeed);
        }
        else if (patrolCircuit != null)
        {
            float tf;
            Vector3 nearest;
            DriveTo(PointAhead(patrolCircuit, transform.position, 1, out tf, out nearest), patrolSpeed);
        }
        else
        {
            Stop();
        }
    }
}
