/*
 * Lights three rows of start lights in step with the race controller's countdown. Start and the
 * init event switch all rows off. On the countdown event, remaining values 4, 3 and 2 each turn on
 * one more row, 5 and 1 change nothing, and 0 or any other value switches everything off.
 */
using UnityEngine;

public class RaceSemaphore : MonoBehaviour {
	public RaceController raceController;
	public GameObject[] firstLightsRow;
	public GameObject[] secondLightsRow;
	public GameObject[] thirdLightsRow;
	
	private void Start() {
		TurnOnOffRow(firstLightsRow, false);
		TurnOnOffRow(secondLightsRow, false);
		TurnOnOffRow(thirdLightsRow, false);

		raceController.onInit.AddListener(OnInit);
		raceController.onCountdown.AddListener(OnCountdown);
	}
	
	private void OnInit() {
		TurnOnOffRow(firstLightsRow, false);
		TurnOnOffRow(secondLightsRow, false);
		TurnOnOffRow(thirdLightsRow, false);
	}
	
	private void OnCountdown (int remaining, int total) {
		switch (remaining) {
		case 5:
			break;
		case 4:
			TurnOnOffRow(firstLightsRow, true);
			break;
		case 3:
			TurnOnOffRow(secondLightsRow, true);
			break;
		case 2:
			TurnOnOffRow(thirdLightsRow, true);
			break;
		case 1:
			break;
		case 0:
		default:
			TurnOnOffRow(firstLightsRow, false);
			TurnOnOffRow(secondLightsRow, false);
			TurnOnOffRow(thirdLightsRow, false);
			break;
		}
	}
	
	/// <summary>
	/// SetActive is called only on lights whose state differs.
	/// </summary>
	private void TurnOnOffRow(GameObject[] row, bool value) {
		for (int i = 0; i < row.Length; i++) {
			if (row[i].activeSelf != value) {
				row[i].SetActive(value);
			}
		}
	}
}
