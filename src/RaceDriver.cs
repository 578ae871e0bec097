/*
 * Tracks one car's progress along a Curvy spline and keeps its race and lap timing. Each frame,
 * Update finds the car's track fraction, from the spline for the player or from the AI component
 * otherwise. While racing, it adds the distance moved, with a sign set by whether the car heads
 * along the track direction. SetDriver must run first: it sets the track and car references, seeds
 * the timing values and puts the driver in Grid. StartRace then switches to Racing and
 * CloseRaceTiming to Finish, while BeginRaceTiming and BeginLapTiming take times from the caller
 * and keep the best and historic lap records.
 */
using FluffyUnderware.Curvy;
using UnityEngine;
using System.Collections.Generic;

public class RaceDriver : MonoBehaviour {
	public enum DriverState {
		Grid,
		Racing,
		Finish
	}
	
	public class RaceDriverLapInfo {
		public int lap;
		public int position;
		public float startLapTime;
		public float endLapTime;
	}
	
	public int gridPosition;										// spawn position
	public string driverName;										// driver name

	public CurvySpline track;										// track info
	public VehicleRaceDriverAI raceDriverAI;							// AI driver
	public bool isPlayer;											// Is player

	public Rigidbody carRigidbody;									// car rigidbody
	public Transform positionSensorTransform;						// car center reference

	public DriverState driverState {								// Current driver state
		get;
		private set;
	}

	public int position {											// Current driver position
		get;
		set;
	}

	public int lap {												// Current driver lap
		get;
		private set;
	}
	
	public float raceStartTime {									// Current Driver start race time
		get;
		private set;
	}

	public float raceEndTime {										// Current Driver end race time
		get;
		private set;
	}

	public float raceElapsedTime {									// Race Elapsed time
		get {
			// Once finished, this is end minus start, or the running time if no end was stored;
			// before that it is 0 until a positive start time is set. For example, start 10 and
			// end 95 give 85.
			return (driverState == DriverState.Finish) ? (raceEndTime <= 0) ? (Time.time - raceStartTime) : (raceEndTime - raceStartTime) : (raceStartTime <= 0) ? 0 : (Time.time - raceStartTime);
		}
	}

	public float lapStartTime {										// Current Driver start lap time
		get;
		private set;
	}
	
	public float lapTime {											// Lap Elapsed time
		get {
			// Stays 0 until BeginLapTiming stores a positive lap start.
			return (lapStartTime <= 0) ? 0 : (Time.time - lapStartTime); 
		}
	}

	public float bestLapTime {										// Current Driver best lap time
		get;
		private set;
	}
	
	public float lastLapTime {										// Current Driver last lap time
		get;
		private set;
	}

	/// <summary>
	/// Last lap minus the best lap from before it, so a negative value means the last lap set a new
	/// best.
	/// </summary>
	public float diffLastBestLapTime {										// Diff last lap time
		get;
		private set;
	}
	
	/// <summary>
	/// Changes only when a lap beats the historic record, and then holds the margin by which it
	/// did.
	/// </summary>
	public float diffLastBestHistoricLapTime {								// Diff last lap time
		get;
		private set;
	}

	public int finalPosition {										// Race final position
		get;
		private set;
	}

	public float historicBestLapTime {								// Current Best Lap time historic
		get;
		set;
	}

	public float historicBestRaceTime {								// Current Best Race time historic
		get;
		set;
	}

	public float currentTF {										// current track fraction for the vehicle
		get;
		private set;
	}

	/// <summary>
	/// A negative value flips the spline tangent, so "right way" means driving against the spline's
	/// own direction.
	/// </summary>
	public int direction = 1;										// current direction

	public bool rightWay {											// current fow way
		get;
		set;
	}

	/// <summary>
	/// Running signed distance along the track: it grows when moving the right way and shrinks when
	/// moving the wrong way.
	/// </summary>
	public float distance {											// Distance to controller
		get;
		private set;
	}

	/// <summary>
	/// Highest distance reached so far; driving backwards never lowers it.
	/// </summary>
	public float maxDistance {										// Max distance
		get;
		private set;
	}

	public float gridDistance {										// Distance for grid position
		get;
		private set;
	}

	public RaceTrackSplit currentSplit {							// Current split
		get;
		set;
	}
	
	Vector3 currentPosition = Vector3.zero;
	Vector3 lastPosition = Vector3.zero;
	Vector3 deltaPosition = Vector3.zero;

	Vector3 local;
	Vector3 velDir;
	Vector3 tan;
	
	float dot;
	float deltaDistance;
	
	public List<RaceDriverLapInfo> laps = new List<RaceDriverLapInfo>();			// Laps list
	
	void Update() {
		// Nothing updates until the spline is ready, and that includes lastPosition.
		if (track.IsInitialized) {
			if (isPlayer) {
				// se p jogador
				local = GameObjectHelper.ToLocalPosition(track, positionSensorTransform.position);
				currentTF = track.GetNearestPointTF(local, out currentPosition);
			} else {
				// The AI component already tracks its own spline position, so its values are
				// reused.
				currentTF = raceDriverAI.currentTF;
				currentPosition = raceDriverAI.currentPosition;
			}

			if (driverState == DriverState.Racing) {
				velDir = carRigidbody.velocity;
				
				if (velDir == Vector3.zero) {
					// A stopped car has zero velocity, so its facing direction stands in for the
					// travel direction.
					velDir = positionSensorTransform.forward;
				}
				
				tan = track.GetTangent(currentTF);
				
				if (direction < 0) {
					tan = -tan;
				}
				
				dot = Vector3.Dot(velDir, tan);
				
				// A dot product above zero means the car moves within 90 degrees of the track
				// direction.
				rightWay = dot > 0;
				
				deltaPosition = lastPosition - currentPosition;
				// The magnitude carries no sign, so rightWay supplies it: moving 0.4 units the
				// wrong way subtracts 0.4.
				deltaDistance = deltaPosition.magnitude * (rightWay ? 1 : -1);
				
				distance += deltaDistance;

				maxDistance = Mathf.Max(distance, maxDistance);
			} else if (driverState == DriverState.Grid) {
				// Places drivers behind the start by grid slot: gridPosition 3 with gridDistance 5
				// gives -10, and slot 1 gives 0.
				distance = -(gridPosition - 1) * gridDistance;

				maxDistance = distance;
			}

			// This is stored in every state, so the first racing frame measures its move from the
			// last grid-frame position, not from the origin.
			lastPosition = currentPosition;
		}
	}

	public void SetDriver(int gridPosition, string driverName, bool isPlayer, VehicleRaceDriverAI raceDriverAI, CurvySpline track, int direction, Rigidbody carRigidbody, Transform positionSensorTransform, CurvySpline alternativeTrack, float gridDistance) {
		this.gridPosition = gridPosition;
		this.position = gridPosition;
		this.driverName = driverName;
		this.isPlayer = isPlayer;
		this.raceDriverAI = raceDriverAI;
		
		this.gridDistance = gridDistance;

		this.track = track;
		this.direction = direction;

		this.carRigidbody = carRigidbody;
		this.positionSensorTransform = positionSensorTransform;

		// Only AI drivers get their AI component set up; for the player, raceDriverAI is not
		// touched here.
		if (!isPlayer) {
			this.raceDriverAI.track = track;
			this.raceDriverAI.direction = direction;
			this.raceDriverAI.alternativeTrack = alternativeTrack;

			this.raceDriverAI.positionSensorTransform = positionSensorTransform;
		}

		// BeginLapTiming replaces these seeds with the first completed lap only if that lap is
		// shorter.
		bestLapTime = 5941;
		lastLapTime = 5941;
		
		diffLastBestLapTime = 0;
		diffLastBestHistoricLapTime = 0;

		historicBestRaceTime = 5941;
		historicBestLapTime = 5941;
		
		distance = 0;
		maxDistance = 0;

		driverState = DriverState.Grid;
	}
	
	public void SetHistoricRecords(float bestLapTime, float bestRaceTime) {
		this.historicBestLapTime = bestLapTime;
		this.historicBestRaceTime = bestRaceTime;
	}
	
	public void SetGridPosition(Vector3 position, Quaternion rotation) {
		transform.rotation = rotation;

		// Only the length of the root-to-sensor offset is used, and the car is shifted back by it
		// along its new forward axis after the rotation.
		Vector3 posOffset = transform.position - positionSensorTransform.position;
		transform.position = position - transform.forward * posOffset.magnitude;
	}
	
	public void StartRace() {
		if (!isPlayer) {
			raceDriverAI.StartRace();
		}
		
		driverState = DriverState.Racing;
	}
	
	public void BeginRaceTiming(float time) {
		raceStartTime = time;
	}
	
	/// <summary>
	/// The state becomes Finish before raceElapsedTime is read, so the record check uses end minus
	/// start.
	/// </summary>
	public void CloseRaceTiming(float time, int finalPosition) {
		this.raceEndTime = time;
		this.finalPosition = finalPosition;
		this.position = finalPosition;
		
		driverState = DriverState.Finish;
		
		if (raceElapsedTime < historicBestRaceTime) {
			historicBestRaceTime = raceElapsedTime;
		}

		if (!isPlayer) {
			raceDriverAI.EndRace();
		}
	}
	
	/// <summary>
	/// Example: lapStartTime 10, time 70 and bestLapTime 65 give lastLapTime 60 and a diff of -5,
	/// and 60 becomes the best. With a historic record of 62, the historic diff is -2 and the
	/// record becomes 60.
	/// </summary>
	public void BeginLapTiming(float time) {
		lap++;
		
		// The first call has no lap before it, so it only marks the start of lap 1.
		if (lap > 1) {
			lastLapTime = time - lapStartTime;

			diffLastBestLapTime = lastLapTime - bestLapTime;
			
			if (lastLapTime < bestLapTime) {
				bestLapTime = lastLapTime;
				
				if (bestLapTime < historicBestLapTime) {
					diffLastBestHistoricLapTime = lastLapTime - historicBestLapTime;
					historicBestLapTime = bestLapTime;
				}
			}
		}
		
		lapStartTime = time;
	}
}
