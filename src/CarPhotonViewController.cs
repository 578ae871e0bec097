/*
 * Keeps a car in step across a Photon session: the owning client writes its state, and remote
 * copies read and apply it. Each serialization tick the owner sends local position, rotation,
 * rigidbody velocity and four control inputs. Remote copies read them in the same order and store
 * the latest state and its arrival time. FixedUpdate then extrapolates position along the received
 * velocity and eases the car toward it, while Update feeds the received inputs into the car
 * controller. Siren and pause changes go to other clients as RPCs, and the per-frame methods
 * return at once on the owning client or when disconnected.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(PhotonView), typeof(Car))]
public class CarPhotonViewController : Photon.PunBehaviour, IPunObservable
{
    Car   car;
    Rigidbody rb;
    Transform tr;
    /// <summary>
    /// The latestCorrect fields hold the newest received state, and lastMessageTime holds the
    /// Time.time at which it arrived; FixedUpdate extrapolates from both.
    /// </summary>
    Vector3   latestCorrectPos;
    Quaternion    latestCorrectRot;
    Vector3 latestCorrectVel;
    float   lastMessageTime;
    Vector3 predictedPosition;
    Vector3 syncPosition;
    Quaternion syncRotation;
    Vector3 syncVelocity;
    float   syncThrottleInput;
    float   syncBrakeInput;
    float   syncSteerInput;
    float   syncHandbrakeInput;
    bool    syncSiren;
    float   lerpSpeed;

    Gameplay gameplay;

    void Awake()
    {
        car = GetComponent<Car>();
        rb  = GetComponent<Rigidbody>();
        tr  = GetComponent<Transform>();

        gameplay = GameObject.FindObjectOfType<Gameplay>();
    }

    void FixedUpdate()
    {
        if (photonView.isMine || (!PhotonNetwork.connected))
            return;

        // Extrapolation example: a message read at t=10.0 with velocity (0,0,20), evaluated at
        // t=10.1, predicts a point 2 units ahead of latestCorrectPos. With a 0.02 fixed step the
        // Lerp factor is 0.04, so the car closes 4% of the remaining gap per physics step.
        predictedPosition = latestCorrectPos + (latestCorrectVel * (Time.time - lastMessageTime));
        tr.position       = Vector3.Lerp(tr.position, predictedPosition, Time.fixedDeltaTime * 2f);
        tr.rotation       = Quaternion.Slerp(tr.rotation, latestCorrectRot, Time.fixedDeltaTime * 2);
    }

    void Update()
    {
        if (photonView.isMine || (!PhotonNetwork.connected))
            return;

        // The remote controller runs on the inputs the owner had at its last message until the
        // next message replaces them.
        car.controller.throttleInput   = syncThrottleInput;
        car.controller.brakeInput      = syncBrakeInput;
        car.controller.steerInput      = syncSteerInput;
        car.controller.handbrakeInput  = syncHandbrakeInput;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Both branches must serialize the same seven values in the same order; a new field has to
        // be added at the same position on each side.
        if (stream.isWriting)
        {
            Vector3 pos              = tr.localPosition;
            Quaternion rot           = tr.localRotation;
            Vector3 velocity         = rb.velocity;
            float throttleInput      = car.controller.throttleInput;
            float brakeInput         = car.controller.brakeInput;
            float steerInput         = car.controller.steerInput;
            float handbrakeInput     = car.controller.handbrakeInput;

            stream.Serialize(ref pos);
            stream.Serialize(ref rot);
            stream.Serialize(ref velocity);
            stream.Serialize(ref throttleInput);
            stream.Serialize(ref brakeInput);
            stream.Serialize(ref steerInput);
            stream.Serialize(ref handbrakeInput);
        }
        else
        {
            syncPosition     = Vector3.zero;
            syncRotation     = Quaternion.identity;
            syncVelocity     = Vector3.zero;
            syncThrottleInput  = 0f;
            syncBrakeInput     = 0f;
            syncSteerInput     = 0f;
            syncHandbrakeInput = 0f;

            stream.Serialize(ref syncPosition);
            stream.Serialize(ref syncRotation);
            stream.Serialize(ref syncVelocity);
            stream.Serialize(ref syncThrottleInput);
            stream.Serialize(ref syncBrakeInput);
            stream.Serialize(ref syncSteerInput);
            stream.Serialize(ref syncHandbrakeInput);

            latestCorrectPos         = syncPosition;
            latestCorrectRot         = syncRotation;
            latestCorrectVel         = syncVelocity;
            // The received velocity is also set on the rigidbody, so physics keeps the car moving
            // between messages as well as the eased correction.
            rb.velocity              = latestCorrectVel;
            lastMessageTime          = Time.time;
        }
    }

	public override void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        // Only the non-owned copy is set up as a remote car with a non-player map marker and a
        // radar marker; the owner's instance is left as it is.
        if (!photonView.isMine)
        {
            GameObjectHelper.RemoveCloneInName(car);
            Car.InitializeCar(ref car, car.name, Car.Mode.Remote);
            car.mapMarker.isPlayer = false;
            car.mapMarker.IntantiateMarker(gameplay.driverCarMarker, gameplay.map, false);
            car.radarMarker = gameplay.radar.AddMarker(car.transform);
            rb.drag *= rb.drag * 2f;
        }
    }

    public void TogglePoliceSiren(bool enable)
    {
        // Sent to Others only, so this call does not toggle the caller's own siren.
        photonView.RPC("TogglePoliceSirenRPC", PhotonTargets.Others, enable);
    }

    [PunRPC]
    public void TogglePoliceSirenRPC(bool enable)
    {
        car.TogglePoliceSiren(enable);
    }

    public void Paused(bool paused)
    {
        photonView.RPC("PausedRPC", PhotonTargets.Others, paused);
    }

    [PunRPC]
    public void PausedRPC(bool paused)
    {
        // Pausing hides the whole remote car object on the other clients, and unpausing shows it
        // again.
        if(paused) {
            gameObject.SetActive(false);
        }else {
            gameObject.SetActive(true);
        }
    }
}
