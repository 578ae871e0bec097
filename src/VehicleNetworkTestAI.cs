using FluffyUnderware.Curvy;
using UnityEngine;

/// <summary>
/// Network test driver: takes the player's car (target) along the spline in place of the touch
/// input, steering at the car's agent, which it moves ahead on the spline.
/// </summary>
public class VehicleNetworkTestAI : VehicleAI
{
    public enum State
    {
        FollowSpline
    }

    public Transform target;
    public CurvySpline spline;
    public State ntTestState = State.FollowSpline;
    public float cruiseSpeed = 15f;

    bool running;
    Car car;

    void Awake()
    {
        car = GetComponent<Car>();
    }

    public void StartAI()
    {
        running = true;
    }

    public void StopAI()
    {
        running = false;
        if (controller != null)
        {
            Stop();
        }
    }

    void Update()
    {
        if (!running || controller == null || spline == null)
        {
            return;
        }
        float tf;
        Vector3 nearest;
        Vector3 point = PointAhead(spline, (target != null ? target : transform).position, 1, out tf, out nearest);
        if (car != null && car.agent != null)
        {
            car.agent.position = point;
        }
        DriveTo(point, cruiseSpeed);
    }
}
