using System;
using EVP;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The touch controls driving the player's car: steering from the ETC steering axis (Touch) or the
/// device tilt (Tilt), throttle and brake from the pedal axis (reverse when braking at a stop),
/// handbrake, camera change and the held rear view from ETC buttons.
/// </summary>
public class VehicleETCInput : MonoBehaviour
{
    public enum SteeringMode
    {
        Touch = 0,
        Tilt = 1
    }

    [Serializable]
    public class CameraChangedEvent : UnityEvent<VehicleCameraController.Mode>
    {
    }

    public VehicleController target;
    public VehicleCameraController cameraController;
    public SteeringMode steeringMode = SteeringMode.Touch;

    /// <summary>
    /// While set the car is held: no throttle or steering, full brake (race grid, countdown).
    /// </summary>
    public bool disabledCarControls;

    public string steerAxis = "Horizontal";
    public string pedalAxis = "Vertical";
    public string handbrakeButton = "Handbrake";
    public string cameraButton = "Camera";
    public string rearViewButton = "RearView";

    /// <summary>
    /// Sideways tilt (in g) that gives full steering lock is 1 / tiltSensitivity.
    /// </summary>
    public float tiltSensitivity = 2f;

    public CameraChangedEvent onCameraChanged = new CameraChangedEvent();
    public UnityEvent onRearViewPress = new UnityEvent();
    public UnityEvent onRearViewUp = new UnityEvent();

    public void SetTarget(VehicleController target)
    {
        this.target = target;
    }

    public void SetSteeringMode(SteeringMode steeringMode)
    {
        this.steeringMode = steeringMode;
    }

    void Update()
    {
        if (ETCInput.GetButtonDown(cameraButton))
        {
            ChangeCamera();
        }
        if (ETCInput.GetButtonDown(rearViewButton))
        {
            onRearViewPress.Invoke();
        }
        if (ETCInput.GetButtonUp(rearViewButton))
        {
            onRearViewUp.Invoke();
        }

        if (target == null)
        {
            return;
        }
        if (disabledCarControls)
        {
            target.throttleInput = 0f;
            target.steerInput = 0f;
            target.handbrakeInput = 0f;
            target.brakeInput = 1f;
            return;
        }

        target.steerInput = steeringMode == SteeringMode.Tilt
            ? Mathf.Clamp(Input.acceleration.x * tiltSensitivity, -1f, 1f)
            : ETCInput.GetAxis(steerAxis);

        // Pedal against the way the car is moving brakes; otherwise it drives (negative = reverse).
        float pedal = ETCInput.GetAxis(pedalAxis);
        float speed = target.speed;
        if ((pedal < 0f && speed > 1f) || (pedal > 0f && speed < -1f))
        {
            target.throttleInput = 0f;
            target.brakeInput = Mathf.Abs(pedal);
        }
        else
        {
            target.throttleInput = pedal;
            target.brakeInput = 0f;
        }
        target.handbrakeInput = ETCInput.GetButton(handbrakeButton) ? 1f : 0f;
    }

    /// <summary>
    /// Moves the camera on to its next mode and tells the listeners (the player's car).
    /// </summary>
    void ChangeCamera()
    {
        if (cameraController == null)
        {
            cameraController = FindObjectOfType<VehicleCameraController>();
        }
        if (cameraController == null)
        {
            return;
        }
        var modes = (VehicleCameraController.Mode[])Enum.GetValues(typeof(VehicleCameraController.Mode));
        cameraController.mode = modes[(Array.IndexOf(modes, cameraController.mode) + 1) % modes.Length];
        onCameraChanged.Invoke(cameraController.mode);
    }
}
