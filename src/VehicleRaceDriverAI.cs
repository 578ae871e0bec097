using FluffyUnderware.Curvy;
using UnityEngine;

/// <summary>
/// A race opponent: holds still on the grid, then drives the track in the race direction from its
/// nearest point, taking the alternative line while a car blocks the way. Its track position
/// (currentTF, currentPosition) is kept up to date for its RaceDriver at all times.
/// </summary>
public class VehicleRaceDriverAI : VehicleAI
{
    public CurvySpline track;
    public CurvySpline alternativeTrack;
    public int direction = 1;
    public Transform positionSensorTransform;

    /// <summary>
    /// Share of the controller's top forward speed the driver aims for on straights.
    /// </summary>
    public float speedRatio = .9f;

    /// <summary>
    /// A car within this many metres ahead (and about a lane wide) sends the driver to the
    /// alternative track.
    /// </summary>
    public float overtakeDistance = 10f;

    public float currentTF { get; private set; }
    public Vector3 currentPosition { get; private set; }

    bool racing;
    RaceDriver[] rivals = new RaceDriver[0];

    public void StartRace()
    {
        racing = true;
        rivals = FindObjectsOfType<RaceDriver>();
    }

    public void EndRace()
    {
        racing = false;
    }

    void Update()
    {
        if (controller == null || track == null || !track.IsInitialized)
        {
            return;
        }
        Transform sensor = positionSensorTransform != null ? positionSensorTransform : transform;
        float tf;
        Vector3 nearest;
        Vector3 point = PointAhead(track, sensor.position, direction < 0 ? -1 : 1, out tf, out nearest);
        currentTF = tf;
        currentPosition = nearest;

        if (!racing)
        {
            Stop();
            return;
        }
        ApplySetup();
        if (alternativeTrack != null && IsBlocked())
        {
            point = PointAhead(alternativeTrack, sensor.position, direction < 0 ? -1 : 1, out tf, out nearest);
        }
        DriveTo(point, controller.maxSpeedForward * speedRatio);
    }

    bool IsBlocked()
    {
        foreach (var rival in rivals)
        {
            if (rival == null || rival.transform == transform) continue;
            Vector3 local = transform.InverseTransformPoint(rival.transform.position);
            if (local.z > 0f && local.z < overtakeDistance && Mathf.Abs(local.x) < 2f) return true;
        }
        return false;
    }
}
