/*
 * Trigger zone on the track that reports each driver entering it. Start makes the collider a
 * trigger, and OnTriggerEnter looks for a RaceDriver on the entering collider's parents, then its
 * children, and raises onEnter with that driver and this split.
 */
using UnityEngine;

public class RaceTrackSplit : MonoBehaviour {
	[System.Serializable]
	public class RaceTrackSplitEvent : UnityEngine.Events.UnityEvent<RaceDriver, RaceTrackSplit> {
	}

	public Collider coll;
	
	public RaceTrackSplitEvent onEnter;
	
	public RaceTrackSplit next {
		get;
		set;
	}
	
	private void Start() {
		coll.isTrigger = true;
	}
	
	private void OnTriggerEnter(Collider other) {
		RaceDriver raceDriver = other.GetComponentInParent<RaceDriver>();
		
		if (!raceDriver) {
			raceDriver = other.GetComponentInChildren<RaceDriver>();
		}
		
		if (raceDriver) {
			onEnter.Invoke(raceDriver, this);
		}
	}
}
