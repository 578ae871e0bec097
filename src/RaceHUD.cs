/*
 * Drives the race HUD texts and icons for the player's driver. SetRaceController stores the
 * controller and driver, writes the starting texts and subscribes to the race start, end, lap
 * start and countdown events. From then on, Update refreshes the race and lap times every frame
 * and rewrites the position and lap texts when those values change. OnEnable records the active
 * state of the configured controls and hides them, and OnDisable restores those states.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RaceHUD : MonoBehaviour {
	public Text raceLapsText;
	public Text raceElapsedLapsText;
	public Text raceTimeText;
	public Text playerPositionText;
	public Text lapTimeText;
	public Text playerElapsedLapsText;
	public Image lapTimeUpImage;
	public Image lapTimeDownImage;
	
	public Text messageText;
	public Text finalRewardText;

	public RectTransform[] hideControls;
	
	RaceController raceController;
	RaceDriver playerRaceDriver;
	
	int lastPlayerPosition;
	int lastPlayerLap;

	/// <summary>
	/// Matches hideControls index for index, holding each control's active state from the latest
	/// enable.
	/// </summary>
	bool[] defaultStateHideControls;

	string lapInitial;

	private void OnEnable() {
		if (defaultStateHideControls == null) {
			defaultStateHideControls = new bool[hideControls.Length];
		}
		
		for (int i = 0; i < hideControls.Length; i++) {
			// The state is captured before hiding, so OnDisable restores what was shown before the
			// HUD appeared.
			defaultStateHideControls[i] = hideControls[i].gameObject.activeSelf;
			GameObjectHelper.Activate(hideControls[i], false);
		}

		GameObjectHelper.Activate(finalRewardText, false);

		GameObjectHelper.Activate(lapTimeUpImage, false);
		GameObjectHelper.Activate(lapTimeDownImage, false);

		// The first sibling is drawn first under a Canvas, so the HUD renders behind its sibling
		// UI.
		transform.SetAsFirstSibling();
	}

	private void OnDisable() {
		if (defaultStateHideControls == null) {
			defaultStateHideControls = new bool[hideControls.Length];
		}
		
		for (int i = 0; i < hideControls.Length; i++) {
			GameObjectHelper.Activate(hideControls[i], defaultStateHideControls[i]);
		}
	}
	
	private void Update() {
		raceTimeText.text = string.Format("T{0}", CommonHelper.GetFormattedTimeInMinutes(playerRaceDriver.raceElapsedTime));
		if (playerRaceDriver.driverState != RaceDriver.DriverState.Finish) {
			lapTimeText.text = string.Format("T{0}", CommonHelper.GetFormattedTimeInMinutes(playerRaceDriver.lapTime));
		} else {
			// After the finish, the lap slot shows the best lap instead of a running timer.
			lapTimeText.text = string.Format("T{0}", CommonHelper.GetFormattedTimeInMinutes(playerRaceDriver.bestLapTime));
		}
		
		// Only rewritten on a change; after the finish it shows finalPosition, which
		// CloseRaceTiming also copies into position.
		if (lastPlayerPosition != playerRaceDriver.position) {
			// atualiza a posio no texto
			
			if (playerRaceDriver.driverState != RaceDriver.DriverState.Finish) {
				playerPositionText.text = string.Format("P{0:D2}", playerRaceDriver.position);
			} else {
				playerPositionText.text = string.Format("P{0:D2}", playerRaceDriver.finalPosition);
			}
			
			lastPlayerPosition = playerRaceDriver.position;
		}
		
		if (lastPlayerLap != playerRaceDriver.lap) {
			// atualiza o lap no texto
			
			playerElapsedLapsText.text = string.Format("|{0}{1:D2}", lapInitial, playerRaceDriver.lap);

			// Above lap 2, at least two laps are done, so diffLastBestLapTime compares against a
			// real earlier lap and not the seeded best.
			if (playerRaceDriver.lap > 2) {
				if (playerRaceDriver.diffLastBestLapTime < 0) {
	                GameObjectHelper.Activate(lapTimeUpImage, true);
					GameObjectHelper.Activate(lapTimeDownImage, false);
				} else {
					GameObjectHelper.Activate(lapTimeUpImage, false);
	                GameObjectHelper.Activate(lapTimeDownImage, true);
				}
			} else {
				GameObjectHelper.Activate(lapTimeUpImage, false);
                GameObjectHelper.Activate(lapTimeDownImage, false);
			}
		}
	}
	
	/// <summary>
	/// Update reads the driver stored here every frame, and this also sets the text the HUD starts
	/// with.
	/// </summary>
	public void SetRaceController(RaceController raceController, RaceDriver playerRaceDriver) {
		this.raceController = raceController;

		this.lapInitial = LocalizationHelper.GetTermTranslation("LAP_INITIAL", I2.Loc.Localize.TermModification.ToUpper);

		// atualiza os textos do hud
		raceLapsText.text = raceController.laps == int.MaxValue ? "|--" : string.Format("|{0:D2}", raceController.laps);
		raceElapsedLapsText.text = this.lapInitial + "00";
		raceTimeText.text = CommonHelper.GetFormattedTimeInMinutes(0);
		playerPositionText.text = "P00";
		lapTimeText.text = CommonHelper.GetFormattedTimeInMinutes(0);
		
		// seta os valores iniciais relevantes no hud
		playerPositionText.text = string.Format("P{0:D2}", playerRaceDriver.gridPosition + 1);
		playerElapsedLapsText.text = string.Format("|{0}{1:D2}", this.lapInitial, playerRaceDriver.lap);
		
		lastPlayerPosition = playerRaceDriver.gridPosition + 1;
		lastPlayerLap = playerRaceDriver.lap;

		this.playerRaceDriver = playerRaceDriver;
		
		// inscreve no callbacks necessrios
		this.raceController.onRaceStart.AddListener(OnRaceStart);
		this.raceController.onRaceEnd.AddListener(OnRaceEnd);
		
		this.raceController.onRaceStartLap.AddListener(OnRaceStartLap);
		this.raceController.onCountdown.AddListener(OnCountdown);

		messageText.text = string.Empty;
	}
	
	/// <summary>
	/// Remaining values 4, 3 and 2 show 3, 2 and 1; values 1 and 0 keep the current text, and any
	/// other value clears it.
	/// </summary>
	private void OnCountdown (int remaining, int total) {
		if (remaining == 4) {
			messageText.text = "3";
		} else if (remaining == 3) {
			messageText.text = "2";
		} else if (remaining == 2) {
			messageText.text = "1";
		} else if (remaining == 1) {
		} else if (remaining == 0) {
		} else {
			messageText.text = string.Empty;
		}
	}

	private void OnRaceStart() {
		raceElapsedLapsText.text = string.Format("{0}00", lapInitial);
		raceTimeText.text = string.Format("T{0}", CommonHelper.GetFormattedTimeInMinutes(0));
		
		messageText.text = string.Empty;
	}

	IEnumerator BlankMessageTextCoroutine() {
		yield return new WaitForSeconds(5);
		messageText.text = string.Empty;
	}

	void OnRaceStartLap() {
		// Clamped to the race length, so with 3 laps a currentLap of 4 still shows 03.
		raceElapsedLapsText.text = string.Format("{0}{1:D2}", lapInitial, raceController.currentLap > raceController.laps ? raceController.laps : raceController.currentLap);
	}
	
	void OnRaceEnd() {
		messageText.text = LocalizationHelper.GetTermTranslation("FINISHED_RACE", I2.Loc.Localize.TermModification.ToTitle);
	}
	
	IEnumerator ShowLapTimeResult() {
		yield return new WaitForSeconds(5);
	}

	public void SetFinalRewardText(int earned) {
		// N0 adds the culture's digit grouping without decimals, so 12500 becomes 12,500 in an
		// English culture.
		finalRewardText.text = LocalizationHelper.GetTermTranslation("YOU_HAVE_EARNED", I2.Loc.Localize.TermModification.ToUpperFirst, earned.ToString("N0", LocalizationHelper.cultureInfo));
		GameObjectHelper.Activate(finalRewardText, true);
	}
}
