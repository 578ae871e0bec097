using System;
using EVP;
using UnityEngine;

/// <summary>
/// Root of a car prefab: holds its parts (vehicle controller, AIs, health, markers, siren and
/// lights, camera points), spawns cars in a mode, and reads speed, gear and RPM off the controller.
/// </summary>
public class Car : MonoBehaviour
{
    public enum GameState
    {
        Locked,
        Unlocked
    }

    /// <summary>
    /// S (0) is the top class; A, B, C get weaker and credit bonuses use |class - 3|.
    /// </summary>
    public enum CarClass
    {
        S = 0,
        A = 1,
        B = 2,
        C = 3
    }

    public enum Mode
    {
        Player,
        Police,
        Thief,
        Race,
        Remote
    }

    public CarClass carClass = CarClass.C;
    public bool isPoliceCar;

    public VehicleController controller;
    public VehiclePoliceAI policeAI;
    public VehicleThiefAI thiefAI;
    public VehicleRaceDriverAI raceDriverAI;
    public VehicleNetworkTestAI ntTestAI;
    public Health health;
    public MapMarker mapMarker;
    public Radar.RadarMarker radarMarker;
    public CarPhotonViewController carPhotonViewManager;
    public PhotonView photonView;

    /// <summary>
    /// Child the network test AI moves along the spline ahead of the car and steers to; kept
    /// inactive while the AI is off.
    /// </summary>
    public Transform agent;
    /// <summary>
    /// Centre reference of the car on the track (race position and grid placement).
    /// </summary>
    public Transform positionSensorTransform;
    /// <summary>
    /// Child facing backwards that the camera follows while the rear view is held.
    /// </summary>
    public Transform rearViewCameraPoint;

    public AudioSource policeSiren;
    public GameObject[] policeLights;

    public float idleEngineRPM = 800f;
    public float maxEngineRPM = 6000f;
    public int gears = 5;

    /// <summary>
    /// Set by Gameplay to the scene's touch input once this is the player's car.
    /// </summary>
    public VehicleETCInput input;

    public GameSettings.CarGameSetting gameSetting { get; private set; }

    public event Action<Car, Collision> onCollisionEnter;

    VehicleCameraController cameraController;
    VehicleCameraController.Mode currentCameraMode;

    /// <summary>
    /// Speed in m/s, whatever the direction.
    /// </summary>
    public float speed
    {
        get { return Mathf.Abs(controller.speed); }
    }

    /// <summary>
    /// -1 in reverse, 0 standing with no throttle, else 1..gears by equal bands of the top speed.
    /// </summary>
    public int currentGear
    {
        get
        {
            float s = controller.speed;
            if (s < -.1f) return -1;
            if (s < .1f && controller.throttleInput <= 0f) return 0;
            return Mathf.Clamp(Mathf.FloorToInt(s / GearBand()) + 1, 1, gears);
        }
    }

    /// <summary>
    /// Idle at a standstill, rising to maxEngineRPM across each gear's speed band.
    /// </summary>
    public float engineRPM
    {
        get
        {
            int gear = currentGear;
            float t;
            if (gear < 0) t = -controller.speed / Mathf.Max(controller.maxSpeedReverse, 1f);
            else if (gear == 0) t = 0f;
            else t = (controller.speed - (gear - 1) * GearBand()) / GearBand();
            return Mathf.Lerp(idleEngineRPM, maxEngineRPM, t);
        }
    }

    float GearBand()
    {
        return Mathf.Max(controller.maxSpeedForward, 1f) / gears;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (onCollisionEnter != null)
        {
            onCollisionEnter(this, collision);
        }
    }

    #region Spawn
    public static Car InstantiateCar(Car prefab, Mode mode)
    {
        return InstantiateCar(prefab, mode, prefab.transform.position, prefab.transform.rotation, null);
    }

    public static Car InstantiateCar(Car prefab, Mode mode, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        Car car = Instantiate(prefab, position, rotation);
        if (parent != null)
        {
            car.transform.SetParent(parent, true);
        }
        InitializeCar(ref car, prefab.name, mode);
        return car;
    }

    /// <summary>
    /// Spawns the car through the network from its Resources path, owned by this player.
    /// </summary>
    public static Car InstantiateNetworkCar(Car prefab, Mode mode, Vector3 position, Quaternion rotation)
    {
        GameObject go = PhotonNetwork.Instantiate(GameSettings.GetCarResourcePath(prefab.name), position, rotation, 0);
        Car car = go.GetComponent<Car>();
        InitializeCar(ref car, prefab.name, mode);
        return car;
    }

    /// <summary>
    /// Names the car, takes its class and police flag from the catalogue, enables only the AI of
    /// its mode, lets only the player's map marker lead the map, and starts with health full,
    /// siren off and lights off.
    /// </summary>
    public static void InitializeCar(ref Car car, string name, Mode mode)
    {
        car.name = name;
        car.gameSetting = GameSettings.GetCarSetting(name);
        if (car.gameSetting != null)
        {
            car.carClass = car.gameSetting.carClass;
            car.isPoliceCar = car.gameSetting.isPoliceCar;
        }

        if (car.policeAI) car.policeAI.enabled = mode == Mode.Police;
        if (car.thiefAI) car.thiefAI.enabled = mode == Mode.Thief;
        if (car.raceDriverAI) car.raceDriverAI.enabled = mode == Mode.Race;
        if (car.ntTestAI) car.ntTestAI.enabled = false;
        if (car.agent) car.agent.gameObject.SetActive(false);
        if (car.mapMarker) car.mapMarker.isPlayer = mode == Mode.Player;
        if (car.health) car.health.Reset();

        car.StopPoliceSiren();
        car.TurnOffPoliceLights();
    }
    #endregion Spawn

    #region Police
    public void PlayPoliceSiren()
    {
        if (policeSiren != null && !policeSiren.isPlaying)
        {
            policeSiren.Play();
        }
    }

    public void StopPoliceSiren()
    {
        if (policeSiren != null)
        {
            policeSiren.Stop();
        }
    }

    public void TurnOnPoliceLights()
    {
        SetPoliceLights(true);
    }

    public void TurnOffPoliceLights()
    {
        SetPoliceLights(false);
    }

    void SetPoliceLights(bool value)
    {
        if (policeLights == null) return;
        foreach (var light in policeLights)
        {
            if (light != null) light.SetActive(value);
        }
    }

    /// <summary>
    /// The player's siren button: flips siren and lights here and tells the other players.
    /// </summary>
    public void TogglePoliceSiren()
    {
        bool enable = policeSiren == null || !policeSiren.isPlaying;
        TogglePoliceSiren(enable);
        if (carPhotonViewManager != null)
        {
            carPhotonViewManager.TogglePoliceSiren(enable);
        }
    }

    /// <summary>
    /// Sets siren and lights on this copy only (also what the network RPC calls).
    /// </summary>
    public void TogglePoliceSiren(bool enable)
    {
        if (enable)
        {
            PlayPoliceSiren();
            TurnOnPoliceLights();
        }
        else
        {
            StopPoliceSiren();
            TurnOffPoliceLights();
        }
    }
    #endregion Police

    /// <summary>
    /// Stops every sound the car is playing.
    /// </summary>
    public void StopEffects()
    {
        foreach (var source in GetComponentsInChildren<AudioSource>())
        {
            source.Stop();
        }
    }

    public void Repair()
    {
        if (health != null)
        {
            health.Reset();
        }
    }

    /// <summary>
    /// Stops the car dead, releases its inputs and puts it at the given pose.
    /// </summary>
    public void ResetCar(Vector3 position, Quaternion rotation)
    {
        controller.cachedRigidbody.velocity = Vector3.zero;
        controller.cachedRigidbody.angularVelocity = Vector3.zero;
        controller.throttleInput = 0f;
        controller.brakeInput = 0f;
        controller.handbrakeInput = 0f;
        controller.steerInput = 0f;
        transform.position = position;
        transform.rotation = rotation;
    }

    #region Cameras
    VehicleCameraController FindCameraController()
    {
        if (cameraController == null)
        {
            cameraController = FindObjectOfType<VehicleCameraController>();
        }
        return cameraController;
    }

    /// <summary>
    /// Remembers the camera mode the player chose, to come back to after the rear view.
    /// </summary>
    public void OnCameraChanged(VehicleCameraController.Mode mode)
    {
        currentCameraMode = mode;
    }

    public void RearViewCamera()
    {
        var cam = FindCameraController();
        if (cam == null || rearViewCameraPoint == null) return;
        cam.target = rearViewCameraPoint;
        cam.ResetCamera();
    }

    public void RestoreCurrentCamera()
    {
        var cam = FindCameraController();
        if (cam == null) return;
        cam.mode = currentCameraMode;
        cam.target = transform;
        cam.ResetCamera();
    }
    #endregion Cameras
}
