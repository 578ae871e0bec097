/*
 * Runs thief mode as a cycle between Free and Chase. Free watches for speeding seen by police and
 * launches StartChase, which puts every police car into chase. ChaseCoroutine then runs one pass
 * at a time, checking escape and capture against their deadlines and calling EndChase when one is
 * reached. The panels faded in at that point lead to SetFinishedPoliceChase, which scores the
 * chase through SetCredits and retunes the police.
 */
using FluffyUnderware.Curvy;
using GooglePlayGames;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Gameplay : MonoBehaviour
{
	/// <summary>
	/// Idle during the rest period after a caught chase. Speeding starts the countdown only if some
	/// police car can see the player; once started, it keeps running while the player stays over
	/// the limit, and slowing down cancels it. Passing the deadline starts a chase.
	/// </summary>
	private void Free()
	{
		if (Time.time < restorePoliceTimeout)
		{
			return;
		}

		if (restoringAfterChase)
		{
			restoringAfterChase = false;
		}

		#region Allowed max speed
		bool inInfringement = false;
		if (playerCar.controller.speed > defaultAllowedMaxSpeed)
		{
			if (timeToReachAllowedMaxSpeedTimeout == float.MaxValue)
			{
				foreach (var police in policeCars)
				{
					if (police.policeAI.CanSeeTarget())
					{
						if (timeToReachAllowedMaxSpeedTimeout == float.MaxValue)
						{
							timeToReachAllowedMaxSpeedTimeout = Time.time + timeToReachAllowedMaxSpeed;
						}
						inInfringement = true;
						break;
					}
				}
			}
			else
			{
				inInfringement = true;
			}
		}
		if (!inInfringement)
		{
			timeToReachAllowedMaxSpeedTimeout = float.MaxValue;
		}
		isInInfregement = inInfringement;

		if (Time.time > timeToReachAllowedMaxSpeedTimeout)
		{
			if (startChaseCoroutine == null)
			{
				startChaseCoroutine = StartCoroutine(StartChase());
			}
		}
		#endregion Allowed max speed
	}

	private IEnumerator ChaseCoroutine()
	{
		// A pass that ended without yielding would end before StartCoroutine returned, and its
		// handle would never be cleared.
		yield return null;
		FindClosestSirenAndMuteOthers();

		bool policeCanSee = false;

		#region Has the player escaped from the police?
		{
			// Escape is judged only after minChaseDuration; the player counts as seen if any
			// police car can see them or they are inside a barricade.
			if (currentChaseElapsedTime < minChaseDuration)
			{
				policeCanSee = true;
			}
			else
			{
				for (int i = 0; i < policeCars.Count; i++)
				{
					if (policeCars[i].policeAI.CanSeeTarget())
					{
						policeCanSee = true;
						break;
					}
				}
				if (!policeCanSee)
				{
					for (int i = 0; i < barricades.Length; i++)
					{
						if (barricades[i].Contains(playerCar.transform.position))
						{
							policeCanSee = true;
							break;
						}
					}
					yield return null;
				}
				if (!policeCanSee)
				{
					if (timeToEscapeTimeout == 0f)
					{
						timeToEscapeTimeout = Time.time + timeToEscape;
					}
					if (Time.time > timeToEscapeTimeout)
					{
						catchingTimeout = 0f;
						EndChase(ThiefModeResult.Escape);
						escapingPanel.FadeIn();
					}
				}
				else
				{
					timeToEscapeTimeout = 0f;
				}
			}
		}
		#endregion Has the player escaped from the police?

		#region Has the player been caught by the police?
		// A catch needs the player below catchingSpeedThreshold, near a police car or inside a
		// barricade, continuously for catchingTime seconds.
		isCatching = false;
		if (playerCar.controller.speed < catchingSpeedThreshold)
		{
			for (int i = 0; i < policeCars.Count; i++)
			{
				if (TransformHelper.CheckRadiusYZero(policeCars[i].transform, playerCar.transform.position, catchingRadius))
				{
					isCatching = true;
					break;
				}
			}
			if (!isCatching)
			{
				for (int i = 0; i < barricades.Length; i++)
				{
					if (barricades[i].Contains(playerCar.transform.position))
					{
						isCatching = true;
						break;
					}
				}
				yield return null;
			}
		}
		if (isCatching)
		{
			if (catchingTimeout == 0f)
			{
				catchingTimeout = Time.time + catchingTime;
			}
			if (Time.time > catchingTimeout)
			{
				isCatching = false;
				catchingTimeout = 0f;
				EndChase(ThiefModeResult.Catched);
				catchingPanel.FadeIn();
			}
		}
		else
		{
			isCatching = false;
			catchingTimeout = 0f;
		}
		#endregion Has the player been caught by the police?

		// True when the player is neither seen nor being caught.
		isEscaping = !policeCanSee && !isCatching;

		chaseCoroutine = null;
	}

	/// <summary>
	/// Switches to Chase, detaches the collision handlers so collisions cannot start another chase,
	/// then starts each car's chase, siren and lights one car per frame before raising the
	/// barricades.
	/// </summary>
	private IEnumerator StartChase()
	{
		thiefModeState = ThiefModeState.Chase;
		timeToReachAllowedMaxSpeedTimeout = float.MaxValue;
		timeToEscapeTimeout = 0f;

		foreach (var police in policeCars)
		{
			police.onCollisionEnter -= PoliceCar_OnCollisionEnter;
		}

		currentChaseElapsedTime = 0f;

		foreach (var police in policeCars)
		{
			police.policeAI.StartChase();
			police.PlayPoliceSiren();
			police.TurnOnPoliceLights();
			yield return null;
		}
		// Every siren was switched on: the next pass keeps only the nearest one.
		lastClosestPolice = null;

		ActivateBarricades(true);

		startChaseCoroutine = null;
	}

	/// <summary>
	/// Returns all police to normal and repaired, and stops both pending coroutines. Only a caught
	/// chase starts the rest period; police collisions can start a chase again after
	/// restorePoliceTime.
	/// </summary>
	private void EndChase(ThiefModeResult result)
	{
		thiefModeState = ThiefModeState.Free;
		timeToReachAllowedMaxSpeedTimeout = float.MaxValue;
		timeToEscapeTimeout = 0f;

		foreach (var police in policeCars)
		{
			police.policeAI.EndChase();
			police.health.Reset();
			police.StopPoliceSiren();
			police.StopEffects();
			police.TurnOffPoliceLights();
			police.Repair();
		}

		if (result == ThiefModeResult.Escape)
		{
		}
		else
		{
			restorePoliceTimeout = Time.time + restorePoliceTime;
			restoringAfterChase = true;
		}

		if (chaseCoroutine != null)
		{
			StopCoroutine(chaseCoroutine);
			chaseCoroutine = null;
		}
		if (startChaseCoroutine != null)
		{
			StopCoroutine(startChaseCoroutine);
			startChaseCoroutine = null;
		}
		MonoBehaviourHelper.SetTimeout(this, () =>
		{
			foreach (var police in policeCars)
			{
				police.onCollisionEnter += PoliceCar_OnCollisionEnter;
			}
		}, restorePoliceTime);
	}

	/// <summary>
	/// Stores the level with its win flag and adjusts credits: an escape earns creditsByEscaping
	/// plus the bonus, a capture loses creditsByLose plus the bonus. Then updates the counters and
	/// recomputes the police tuning from the new record.
	/// </summary>
	private void SetFinishedPoliceChase(ThiefModeResult result)
	{
		policeGameLevel = new GameSettings.GameLevel()
		{
			level = String.Format("{0:0.00}", opponentLevel),
			won = false
		};
		int totalCredits;

		int bonusCredits;
		if (result == ThiefModeResult.Escape)
		{
			bonusCredits = Mathf.RoundToInt(GameSettings.creditsByEscaping * opponentLevel) * Mathf.Abs((int)playerCar.carClass - (int)Car.CarClass.C);
			totalCredits = GameSettings.creditsByEscaping + bonusCredits;
			SetCredits(totalCredits, string.Format("{0} (+{1})", totalCredits, bonusCredits), creditsPositiveColor);
			policeGameLevel.won = true;
			thief_mode_won_count++;
		}
		else
		{
			bonusCredits = Mathf.RoundToInt(GameSettings.creditsByLose * opponentLevel) * Mathf.Abs((int)playerCar.carClass - (int)Car.CarClass.C);
			totalCredits = GameSettings.creditsByLose + bonusCredits;
			SetCredits(-totalCredits, string.Format("{0} (-{1})", totalCredits, bonusCredits), creditsNegativeColor);
		}

		thief_mode_chase_count++;
		SetCountsText();

		PlayerPrefsHelper.SetObject("policeGameLevel", policeGameLevel);

		GameSettings.GetLevel(policeGameLevel, levels, defaultPoliceStartingLevel, defaultPoliceMinTireFriction, defaultPoliceMaxTireFriction, defaultPoliceMinForceCurveShape, defaultPoliceMaxForceCurveShape, out opponentLevel, out opponentTireFriction, out opponentForceCurveShape);

		SetPoliceCarsLevel(opponentTireFriction, opponentForceCurveShape);

		SetActivationRatioBarricade(opponentLevel);

		SetLevelPanel(opponentLevel, policeGameLevel.won);
	}

	/// <summary>
	/// Adds to the session accumulator, clamped at 0, so losses only cancel gains made this
	/// session: gaining 50 then losing 80 leaves 0. When shown, the info text replaces the total
	/// for 5 seconds.
	/// </summary>
	public void SetCredits(int earnedCredits, string infoText, Color infoColor, bool showPanelAndPlaySound = true)
	{
		creditsAccum += earnedCredits;
		creditsAccum = Mathf.Max(creditsAccum, 0);
		creditsText.text = (currentCredits + creditsAccum).ToString("N0", LocalizationHelper.cultureInfo);

		if (showPanelAndPlaySound)
		{
			creditsInfoText.text = infoText;
			creditsInfoText.color = infoColor;
			if (!creditsAudio.isPlaying)
			{
				creditsAudio.Play();
			}
			GameObjectHelper.Activate(creditsInfoText, true);
			GameObjectHelper.Activate(creditsText, false);
			MonoBehaviourHelper.SetTimeout(this, () =>
			{
				GameObjectHelper.Activate(creditsInfoText, false);
				GameObjectHelper.Activate(creditsText, true);
			}, 5);
		}
	}
}
