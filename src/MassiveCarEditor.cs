/*
 * Copies one set of tuning values onto every VehicleController in vehicles when ApplyAll runs. The
 * settings are split into groups, each gated by its own apply flag, and a group whose flag is off
 * leaves the vehicles' existing values untouched. Nothing is copied until ApplyAll is called, and
 * later field edits reach the vehicles only on the next call.
 */
using UnityEngine;
using UnityEngine.Serialization;
using EVP;

public class MassiveCarEditor : MonoBehaviour {

#pragma warning disable 649
	[Header("Rigidbody Settings")]

		public bool applyMass;
		public float mass = 1200f;

	[Header("COM Settings")]
	
		[Space(5)]
		public bool applyCOM;
		/// <summary>
		/// FormerlySerializedAs keeps values saved under the old field names; the Range limits
		/// constrain only the Inspector sliders, not values set from code.
		/// </summary>
		[Range(0.1f, .9f), FormerlySerializedAs("position")] public float centerOfMassPosition = .5f;
		[Range(-1f, 1f), FormerlySerializedAs("height")]	 public float centerOfMassHeightOffset;
	
	[Header("Vehicle Setup")]
	
		[Space(5)]
		[FormerlySerializedAs("maxSpeed")] public bool applySpeed;
		public float maxSpeedForward = 27.78f;
		public float maxSpeedReverse = 12f;
		
		public bool applyBehaiviour;
		[Range(0f, 3f)]	public float tireFriction = 1f;
		[Range(0f, 1f)]	public float antiRoll = .2f;
		[Range(0f, 89f)] public float maxSteerAngle = 35f;
		[Range(0f, 1f)] 	public float rollingResistance = .05f;
		
		public bool applyDrags;	
		[Range(0f, 4f)] public float aeroDrag;
		[Range(0f, 2f)] public float aeroDownforce = 1f;
   
	[Header("Vehicle Balance")]
	
		[Space(5)]
		public bool applyBalances;
		
		/// <summary>
		/// The Inspector headers do not follow the gates: the balance sliders under Motor are
		/// copied when applyBalances is set, and the fields under Driving Aids up to
		/// driveForceToMaxSlip are copied when applyMotor is set.
		/// </summary>
		[Header("Motor")]
		
		[Space(5)]
		public bool applyMotor;
		[Range(0f, 1f)]	public float driveBalance = .5f;
		[Range(0f, 1f)] 	public float brakeBalance = .5f;
		[Range(.3f, .7f)] public float tireFrictionBalance = .5f;
		[Range(0f, 1f)]   public float aeroBalance = .5f;
		[Range(0f, 1f)]   public float handlingBias = .5f;
		
		[Header("Driving Aids")]
		public bool applyDrivingAids;
		public float maxDriveForce = 2000f;
		[Range(.0001f, .9999f)] public float forceCurveShape = .5f;
		public float maxDriveSlip = 4f;
		public float driveForceToMaxSlip = 1000f;
		
		[FormerlySerializedAs("tcEnabled")] public bool  tractionControl;
		[FormerlySerializedAs("tcRatio")] [Range(0f, 1f)] public float tractionControlRatio = 1f;
		[FormerlySerializedAs("absEnabled")] public bool brakeAssist;
		[FormerlySerializedAs("absRatio")] [Range(0f, 1f)] public float brakeAssistRatio = 1f;
		[FormerlySerializedAs("espEnabled")] public bool steeringLimit;
		[FormerlySerializedAs("espRatio")] [Range(0f, 1f)] public float steeringLimitRatio = .5f;
		
		public bool steeringAssist = true;
		[Range(0f, 1f)] public float steeringAssistRatio = .5f;
   
	[Header("Vehicles")]
		
		[Space(5)]
		public VehicleController[] vehicles ;
#pragma warning restore 649
	
	public virtual void ApplyAll () {
		
		// Each enabled group writes the same shared values to every vehicle, so all listed
		// vehicles end up identical in those groups.
		foreach (VehicleController v in vehicles) {
			
			// Rigidbody Settings
			if (applyMass) v.GetComponent<Rigidbody>().mass = mass;
			
			// COM Settings
			if (applyCOM) {
				// Setting Parametric replaces whatever centre-of-mass mode the vehicle had,
				// alongside the position and height.
				v.centerOfMassMode = VehicleController.CenterOfMassMode.Parametric;
				v.centerOfMassPosition = centerOfMassPosition;
				v.centerOfMassHeightOffset = centerOfMassHeightOffset;
			}
			
			// Vehicle Setup
			if (applySpeed) {
				v.maxSpeedForward = maxSpeedForward;
				v.maxSpeedReverse = maxSpeedReverse;
			}
			if (applyBehaiviour) {
				v.tireFriction = tireFriction;
				v.antiRoll = antiRoll;
				v.rollingResistance = rollingResistance;
				v.maxSteerAngle = maxSteerAngle;
			}
			if (applyDrags) {
				v.aeroDrag = aeroDrag;
				v.aeroDownforce = aeroDownforce;
			}
			
			// Vehicle Balance
			if (applyBalances) {
				v.driveBalance = driveBalance;
				v.brakeBalance = brakeBalance;
				v.tireFrictionBalance = tireFrictionBalance;
				v.aeroBalance = aeroBalance;
				v.handlingBias = handlingBias;
			}
			
			// Motor
			if (applyMotor) {
				v.maxDriveForce = maxDriveForce;
				v.forceCurveShape = forceCurveShape;
				v.maxDriveSlip = maxDriveSlip;
				v.driveForceToMaxSlip = driveForceToMaxSlip;
			}
			
			// Driving Aids
			if (applyDrivingAids) {
				v.tractionControl = tractionControl;
				v.tractionControlRatio = tractionControlRatio;
				v.brakeAssist = brakeAssist;
				v.brakeAssistRatio = brakeAssistRatio;
				v.steeringLimit = steeringLimit;
				v.steeringLimitRatio = steeringLimitRatio;
				v.steeringAssist = steeringAssist;
				v.steeringAssistRatio = steeringAssistRatio;
			}
		}
	}	
}
