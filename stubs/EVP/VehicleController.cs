// Stand-in for the EVP vehicle package's VehicleController: a plain drive model that turns the
// throttle, brake, handbrake and steer inputs into its rigidbody's velocity and heading.
using UnityEngine;

namespace EVP
{
	[RequireComponent(typeof(Rigidbody))]
	public class VehicleController : MonoBehaviour
	{
		public enum CenterOfMassMode { Transform, Parametric }

		// Inputs: throttle -1..1 (negative drives in reverse), brake and handbrake 0..1, steer -1..1.
		public float throttleInput, brakeInput, handbrakeInput, steerInput;

		public float maxSpeedForward = 27.78f, maxSpeedReverse = 12f;
		public float maxDriveForce = 2000f, maxDriveSlip = 4f, driveForceToMaxSlip = 1000f;
		[Range(.0001f, .9999f)] public float forceCurveShape = .5f;
		public float tireFriction = 1f;
		public float maxSteerAngle = 35f;
		public float rollingResistance = .05f;
		public float antiRoll = .2f, aeroDrag, aeroDownforce = 1f;
		public float driveBalance = .5f, brakeBalance = .5f, tireFrictionBalance = .5f, aeroBalance = .5f, handlingBias = .5f;

		public CenterOfMassMode centerOfMassMode = CenterOfMassMode.Transform;
		public float centerOfMassPosition = .5f, centerOfMassHeightOffset;

		public bool tractionControl, brakeAssist, steeringLimit, steeringAssist;
		public float tractionControlRatio = 1f, brakeAssistRatio = 1f, steeringLimitRatio = .5f, steeringAssistRatio = .5f;

		public GroundMaterialManager m_groundMaterialManager;

		// RideHeight: where the car stands on its wheels over the flat ground (y = 0), as the game places it.
		const float Gravity = 9.81f, WheelBase = 2.5f, RideHeight = .4f;
		Rigidbody rb;

		public Rigidbody cachedRigidbody { get { if (rb == null) rb = GetComponent<Rigidbody>(); return rb; } }

		/// <summary>Signed speed along the car's forward direction, m/s.</summary>
		public float speed { get { return Vector3.Dot(cachedRigidbody.velocity, transform.forward); } }

		void FixedUpdate()
		{
			Rigidbody body = cachedRigidbody;
			float dt = Time.deltaTime, v = speed, grip = Mathf.Max(tireFriction, .1f) * Gravity;
			float throttle = Mathf.Clamp(throttleInput, -1f, 1f);

			// Drive force falls off toward the top speed; a higher forceCurveShape holds it longer.
			if (throttle != 0f)
			{
				float top = throttle > 0f ? maxSpeedForward : maxSpeedReverse;
				float falloff = v * throttle > 0f ? 1f - Mathf.Pow(Mathf.Clamp01(Mathf.Abs(v) / Mathf.Max(top, .01f)), 1f + 4f * forceCurveShape) : 1f;
				v += throttle * maxDriveForce * falloff / Mathf.Max(body.mass, 1f) * dt;
			}

			float decel = (Mathf.Clamp01(brakeInput) + .8f * Mathf.Clamp01(handbrakeInput)) * grip + rollingResistance * Gravity;
			if (throttle == 0f || brakeInput > 0f || handbrakeInput > 0f)
				v = Mathf.MoveTowards(v, 0f, decel * dt);
			v = Mathf.Clamp(v, -maxSpeedReverse, maxSpeedForward);

			// Yaw rate of a car with this steer angle, limited by what the tires can hold sideways.
			float yawRate = v / WheelBase * Mathf.Tan(Mathf.Clamp(steerInput, -1f, 1f) * maxSteerAngle * Mathf.Deg2Rad);
			if (Mathf.Abs(v) > .1f)
				yawRate = Mathf.Clamp(yawRate, -grip / Mathf.Abs(v), grip / Mathf.Abs(v));
			transform.rotation = Quaternion.AngleAxis(yawRate * Mathf.Rad2Deg * dt, Vector3.up) * transform.rotation;

			// Gravity: a car above the ground falls until it stands on it, and never sinks below.
			float y = transform.position.y;
			float vy = y > RideHeight ? Mathf.Max(body.velocity.y - Gravity * dt, (RideHeight - y) / dt) : Mathf.Max(body.velocity.y, 0f);
			body.velocity = transform.forward * v + Vector3.up * vy;
		}
	}
}
