/*
 * Tracks distance, time and travel credits each frame, loads and saves the player's lifetime
 * figures, and holds the handlers that UI, splash screens, collectables, network and cars call
 * into. Credits from any source go through SetCredits into a session accumulator, which
 * SavePlayerPrefs adds to the stored total. The police-mode splash handlers score the chase, store
 * the new thief level and respawn the thief. The countdown getters turn the chase deadlines into
 * remaining and normalized times.
 */
using FluffyUnderware.Curvy;
using GooglePlayGames;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class Gameplay : MonoBehaviour
{
    #region Metrics
    /// <summary>
    /// The first call only records the start time and position. Later calls add the flat distance
    /// moved this frame (Y ignored) and the frame time to the lifetime totals, add chase time in
    /// thief mode, and pay a travel reward when the total passes the next boundary.
    /// </summary>
    private void CollectMetrics()
    {
        if (MathHelper.IsZero(lastPosition) && startTime == 0f)
        {
            startTime = Time.time;
            lastPosition = playerCar.transform.position;
            return;
        }
        deltaPosition = playerCar.transform.position - lastPosition;
        deltaPosition.y = 0f;
        var delta = deltaPosition.magnitude;
        elapsedTime += Time.deltaTime;
        totalDistance += delta;
        lastPosition = playerCar.transform.position;

        #region Chase Game
        if (gameMode == AppConst.GameMode.Thief)
        {
            if (thiefModeState == ThiefModeState.Chase)
            {
                currentChaseElapsedTime += Time.deltaTime;
            }
        }
        #endregion Chase Game

        #region Earn credits when traveling
        float range100m = .1f * MathHelper.km2m; //100m Range

        float range10km = 10 * MathHelper.km2m; //10kms Range

        float range;

        #region 10km logic
        // The boundary is the next multiple of the range at or above the total: 23.4 km gives
        // ceil(2.34) = 3, so the next boundary is 30 km. At exactly 0 distance ceil gives 0, so
        // this branch repeats until the car moves.
        if (next10000m == 0f)
        {
            range = range10km;
            float rangeCount = Mathf.Ceil(totalDistance / range);
            next10000m = rangeCount * range;
        }
        else if (totalDistance > next10000m)
        {
            // A crossing pays once and the boundary is recomputed from the total, so passing
            // several boundaries in one frame still pays once; at 30.2 km the next boundary
            // becomes 40 km.
            SetCredits(GameSettings.creditsByEach10Km, string.Format("10km, {0}", GameSettings.creditsByEach10Km), creditsPositiveColor, true);

            range = range10km;
            float rangeCount = Mathf.Ceil(totalDistance / range);
            next10000m = rangeCount * range;
        }
        #endregion 10km logic

        #region 100m logic
        if (next100m == 0f)
        {
            range = range100m;
            float rangeCount = Mathf.Ceil(totalDistance / range);
            next100m = rangeCount * range;
        }
        else if (totalDistance > next100m)
        {
            // 100 m rewards update the total quietly, without the info panel or sound.
            SetCredits(creditsBy100m, null, creditsPositiveColor, false);

            range = range100m;
            float rangeCount = Mathf.Ceil(totalDistance / range);
            next100m = rangeCount * range;
        }
        #endregion 100m logic

        #endregion Earn credits when traveling
    }

    /// <summary>
    /// A stored value of 0 selects km/h and any other value selects MPH; both factors are 1 for
    /// km/h and the MathHelper conversions otherwise.
    /// </summary>
    private void LoadUnit()
    {
        unit = (MathHelper.Unit)(PlayerPrefsObject.unit() == 0 ? 0 : 1);
        unitSpeedLabel = unit == MathHelper.Unit.Kmh ? MathHelper.abbreviation_Kmh : MathHelper.abbreviation_MPH;
        unitLengthLabel = unit == MathHelper.Unit.Kmh ? MathHelper.abbreviation_Km : MathHelper.abbreviation_mi;
        unitSpeedFactor = unit == MathHelper.Unit.Kmh ? 1f : MathHelper.kmh2mph;
        unitLengthFactor = unit == MathHelper.Unit.Kmh ? 1f : MathHelper.km2mi;
    }

    /// <summary>
    /// Distance, time and the stored credits are global. Chase counters are loaded only for the active chase mode.
    /// </summary>
    private void LoadMetrics()
    {
        totalDistance = PlayerPrefsObject.totalDistance();
        elapsedTime = PlayerPrefsObject.elapsedTime();
        currentCredits = PlayerPrefsObject.credits();

        switch (gameMode)
        {
            case AppConst.GameMode.None:
                break;
            case AppConst.GameMode.Thief:
                thief_mode_chase_count = PlayerPrefsObject.thief_mode_chase_count();
                thief_mode_won_count = PlayerPrefsObject.thief_mode_won_count();
                break;
            case AppConst.GameMode.Police:
                police_mode_chase_count = PlayerPrefsObject.police_mode_chase_count();
                police_mode_won_count = PlayerPrefsObject.police_mode_won_count();
                break;
            case AppConst.GameMode.Challenge:
                break;
            case AppConst.GameMode.Multiplayer:
                break;
            case AppConst.GameMode.CarTest:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each call flips savedPlayerPrefs. A call with it clear saves and sets it; a call with it set
    /// only clears it, so a save right after another is skipped once. The save writes collectables,
    /// credits (stored plus session, then resets the session), distance, time and the mode's
    /// counters, then passes the mode to LeaderboardsHelper.
    /// </summary>
    private void SavePlayerPrefs()
    {
        if (savedPlayerPrefs)
        {
            savedPlayerPrefs = false;
            return;
        }
        savedPlayerPrefs = true;

        foreach (var collectableGroup in collectableGroups)
        {
            collectableGroup.SavePlayerPrefs();
        }
        currentCredits = PlayerPrefsObject.credits(currentCredits + creditsAccum);
        creditsAccum = 0;
        totalDistance = PlayerPrefsObject.totalDistance(totalDistance);
        elapsedTime = PlayerPrefsObject.elapsedTime(elapsedTime);

        switch (gameMode)
        {
            case AppConst.GameMode.None:
                break;
            case AppConst.GameMode.Thief:
                thief_mode_chase_count = PlayerPrefsObject.thief_mode_chase_count(thief_mode_chase_count);
                thief_mode_won_count = PlayerPrefsObject.thief_mode_won_count(thief_mode_won_count);
                break;
            case AppConst.GameMode.Police:
                police_mode_chase_count = PlayerPrefsObject.police_mode_chase_count(police_mode_chase_count);
                police_mode_won_count = PlayerPrefsObject.police_mode_won_count(police_mode_won_count);
                break;
            case AppConst.GameMode.Challenge:
                break;
            case AppConst.GameMode.Multiplayer:
                break;
            case AppConst.GameMode.CarTest:
                break;
            default:
                break;
        }

        LeaderboardsHelper.SaveGamesServices(gameMode);
    }
    #endregion Metrics

    /// <summary>
    /// Considers only police with a siren and a target, and finds the one nearest its target by
    /// squared distance. Only when that car differs from lastClosestPolice does it play that car's
    /// siren and stop all the others, so the sirens are not restarted every frame.
    /// </summary>
    private void FindClosestSirenAndMuteOthers()
    {
        if (policeCars == null)
        {
            return;
        }
        Car newClosestPolice = null;
        float closestSqrDistance = float.MaxValue;
        Vector3 diff;
        foreach (Car car in policeCars)
        {
            if (car.policeSiren == null)
            {
                continue;
            }
            if (car.policeAI.target == null)
            {
                continue;
            }
            diff = car.policeAI.target.transform.position - car.transform.position;
            if (diff.sqrMagnitude < closestSqrDistance)
            {
                closestSqrDistance = diff.sqrMagnitude;
                newClosestPolice = car;
            }
        }
        if (newClosestPolice != null)
        {
            if (lastClosestPolice != newClosestPolice)
            {
                lastClosestPolice = newClosestPolice;
                foreach (Car car in policeCars)
                {
                    if (car.policeSiren != null)
                    {
                        if (newClosestPolice != car)
                        {
                            car.StopPoliceSiren();
                        }
                        else
                        {
                            car.PlayPoliceSiren();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Seconds left before speeding starts a chase, clamped to 0..timeToReachAllowedMaxSpeed. With
    /// no countdown the deadline is float.MaxValue, so this returns the full time and the
    /// normalized value is 1.
    /// </summary>
    public float RemainingToReachAllowedMaxSpeed()
    {
        return Mathf.Clamp(timeToReachAllowedMaxSpeedTimeout - Time.time, 0, timeToReachAllowedMaxSpeed);
    }

    public float remainingToReachAllowedMaxSpeedNormalized
    {
        get
        {
            return RemainingToReachAllowedMaxSpeed() / timeToReachAllowedMaxSpeed;
        }
    }

    /// <summary>
    /// With the deadline at 0, the difference is negative and clamps to 0, so the normalized value
    /// reads 0 whenever no countdown runs.
    /// </summary>
    public float RemainingToEscape()
    {
        return Mathf.Clamp(timeToEscapeTimeout - Time.time, 0, timeToEscape);
    }

    public float remainingToEscapeNormalized
    {
        get
        {
            return RemainingToEscape() / timeToEscape;
        }
    }

    /// <summary>
    /// Same clamp as the escape countdown; returns 0 while catchingTimeout is unset.
    /// </summary>
    public float RemainingToCatch()
    {
        return Mathf.Clamp(catchingTimeout - Time.time, 0, catchingTime);
    }

    public float RemainingToCatchNormalized()
    {
        return RemainingToCatch() / catchingTime;
    }

    public void TogglePoliceSiren()
    {
        playerCar.TogglePoliceSiren();
    }

    #region Public methods
    public void SetSteeringMode(int steeringMode)
    {
        input.SetSteeringMode((VehicleETCInput.SteeringMode)steeringMode);
        PlayerPrefsObject.steeringMode((VehicleETCInput.SteeringMode)steeringMode);
    }

    /// <summary>
    /// Only the toggle being switched on writes the setting, so the other toggle switching off does
    /// not overwrite it.
    /// </summary>
    public void KmhUnitToggle(bool isOn)
    {
        if (isOn)
        {
            PlayerPrefsObject.unit(0);
            LoadUnit();
        }
    }

    public void MPHUnitToggle(bool isOn)
    {
        if (isOn)
        {
            PlayerPrefsObject.unit(1);
            LoadUnit();
        }
    }

    /// <summary>
    /// Two seconds after the catching panel fades in, it hides the barricades, scores the chase as
    /// caught, hides the panel and may show an ad.
    /// </summary>
    public void CatchingPanel_OnFadeInFinish()
    {
        MonoBehaviourHelper.SetTimeout(this, () =>
        {
            ActivateBarricades(false);
            SetFinishedPoliceChase(ThiefModeResult.Catched);
            GameObjectHelper.Activate(catchingPanel, false);
            AdManager.ShowInterstitialOrVideo();
        },2);
    }

    /// <summary>
    /// Same sequence for an escape, except the panel fades out instead of being hidden.
    /// </summary>
    public void EscapingPanel_OnFadeInFinish()
    {
        MonoBehaviourHelper.SetTimeout(this, () =>
        {
            ActivateBarricades(false);
            SetFinishedPoliceChase(ThiefModeResult.Escape);
            escapingPanel.FadeOut();
        }, 2);
    }
    #endregion Public methods

    #region Event handlers
    /// <summary>
    /// In Free state, a police car touching the player starts a chase unless a chase start is
    /// already pending.
    /// </summary>
    private void PoliceCar_OnCollisionEnter(Car sender, Collision collision)
    {
        if (thiefModeState == ThiefModeState.Free)
        {
            if (collision.gameObject.GetComponent<Car>() == playerCar && startChaseCoroutine == null)
            {
                startChaseCoroutine = StartCoroutine(StartChase());
            }
        }
    }

    /// <summary>
    /// Detaching the handler stops further damage or capture while the escaped splash plays; the
    /// splash's finish handler then scores the chase and respawns the thief.
    /// </summary>
    private void EndThiefChase()
    {
        timeToEscapeTimeout = 0f;
        thiefCar.thiefAI.onCollision -= ThiefCar_OnCollision;
        thiefEscapedSplashScreen.Show();
    }

    /// <summary>
    /// A thief in FindPolice switches to Escaping on its first collision, with health reset and the
    /// stamina bar shown. While escaping, each collision start removes relativeSpeed × 0.0085 of
    /// normalized health (a hit at relative speed 40 removes 0.34), and continuing contact removes
    /// 0.15 per second. NormalizedDecrease's result decides capture, after which the handler
    /// detaches and the caught splash shows.
    /// </summary>
    private void ThiefCar_OnCollision(float relativeSpeed, bool collisionEnter)
    {
        #region Search
        if (thiefCar.thiefAI.thiefState == VehicleThiefAI.State.FindPolice)
        {
            if (collisionEnter)
            {
                thiefCar.thiefAI.SetThiefState(VehicleThiefAI.State.Escaping);
                thiefCar.health.Reset();
                thiefStaminiaBar.value = 1f;
                thiefStaminiaBar.gameObject.SetActive(true);

                timeToEscapeTimeout = 0f;

                radar.Show();
            }
        }
        #endregion Search
        #region Escaping
        else if (thiefCar.thiefAI.thiefState == VehicleThiefAI.State.Escaping)
        {
            bool captured;

            if (collisionEnter)
            {
                captured = thiefCar.health.NormalizedDecrease(relativeSpeed * .0085f);
            }
            else
            {
                captured = thiefCar.health.NormalizedDecrease(0.15f * Time.deltaTime);
            }
            thiefStaminiaBar.value = thiefCar.health.currentNormalizedHealth;

            if (captured)
            {
                thiefCar.thiefAI.onCollision -= ThiefCar_OnCollision;
                thiefCatchedSplashScreen.Show();
            }
        }
        #endregion Escaping
    }

    /// <summary>
    /// Two seconds after the caught splash finishes, pays a bonus of RoundToInt(creditsByCatching ×
    /// opponentLevel) times the car's class distance from class C, so a class C car gets none. For
    /// example, 100 credits at level 0.5 with a class two steps from C gives a bonus of 100 and a
    /// total of 200. The won level is stored before SetThiefCar reads it.
    /// </summary>
    private void CatchingThiefSplashScreen_OnAlphaFinish()
    {
        MonoBehaviourHelper.SetTimeout(this, () =>
        {
            int bonusCredits = Mathf.RoundToInt(GameSettings.creditsByCatching * opponentLevel) * Mathf.Abs((int)playerCar.carClass - (int)Car.CarClass.C);
            int totalCredits = GameSettings.creditsByCatching + bonusCredits;
            SetCredits(totalCredits, string.Format("{0} (+{1})", totalCredits, bonusCredits), creditsPositiveColor);

            police_mode_chase_count++;
            police_mode_won_count++;
            SetCountsText();

            thiefGameLevel = new GameSettings.GameLevel()
            {
                level = String.Format("{0:0.00}", opponentLevel),
                won = true
            };
            PlayerPrefsHelper.SetObject("thiefGameLevel", thiefGameLevel);
            radar.Hide();
            thiefStaminiaBar.gameObject.SetActive(false);
            SetThiefCar();
            thiefCatchedSplashScreen.Hide(false);
            AdManager.ShowInterstitialOrVideo();
        }, 2);
    }

    /// <summary>
    /// A lost chase subtracts creditsByLose plus the bonus, counts a chase without a win and stores
    /// the level as lost before respawning the thief.
    /// </summary>
    private void EscapingThiefSplashScreen_OnAlphaFinish()
    {
        MonoBehaviourHelper.SetTimeout(this, () =>
        {
            int bonusCredits = Mathf.RoundToInt(GameSettings.creditsByCatching * opponentLevel) * Mathf.Abs((int)playerCar.carClass - (int)Car.CarClass.C);
            int totalCredits = GameSettings.creditsByLose + bonusCredits;
            SetCredits(-totalCredits, string.Format("{0} (-{1})", totalCredits, bonusCredits), creditsNegativeColor);

            police_mode_chase_count++;
            SetCountsText();

            thiefGameLevel = new GameSettings.GameLevel()
            {
                level = String.Format("{0:0.00}", opponentLevel),
                won = false
            };
            PlayerPrefsHelper.SetObject("thiefGameLevel", thiefGameLevel);
            radar.Hide();
            thiefStaminiaBar.gameObject.SetActive(false);
            SetThiefCar();
            thiefEscapedSplashScreen.Hide(false);
            AdManager.ShowInterstitialOrVideo();
        }, 2);
    }

    private void CarTestEndSplashScreen_OnAlphaFinish()
    {
        MonoBehaviourHelper.SetTimeout(this, () =>
        {
            gameManager.Exit();
        }, 2);
    }

    /// <summary>
    /// Always applied to the police AI; applied to the vehicle controller only where the AI has
    /// overrideControllerSetup set.
    /// </summary>
    private void SetPoliceCarsLevel(float tireFriction, float forceCurveShape)
    {
        foreach (var car in policeCars)
        {
            car.policeAI.tireFriction = tireFriction;
            car.policeAI.forceCurveShape = forceCurveShape;
            if (car.policeAI.overrideControllerSetup)
            {
                car.controller.tireFriction = tireFriction;
                car.controller.forceCurveShape = forceCurveShape;
            }
        }
    }

    public void GoldCollectablesGroup_OnPickUp(CollectableGroup group, CollectableItem item)
    {
        int credits = GameSettings.creditsByCollectableItemGold;
        SetCredits(credits, string.Format("{0} +{1}", LocalizationHelper.GetTermTranslation("GOLD_COIN", I2.Loc.Localize.TermModification.ToUpperFirst), credits), creditsPositiveColor);
    }

    public void SilverCollectablesGroup_OnPickUp(CollectableGroup group, CollectableItem item)
    {
        int credits = GameSettings.creditsByCollectableItemSilver;
        SetCredits(credits, string.Format("{0} +{1}", LocalizationHelper.GetTermTranslation("SILVER_COIN", I2.Loc.Localize.TermModification.ToUpperFirst), credits), creditsPositiveColor);
    }

    private void OnLocalJoinedRoom(bool success)
    {
        connectionLoadingPanel.Hide();

        if (success)
        {
            SetPlayerCar();
            MultiplayerModeStart();
        }
    }

    private void OnLocalLeftRoom(bool success)
    {
        if (gameMode == AppConst.GameMode.Multiplayer)
        {
            onLeftRoomSplashScreen.Show();
        }
    }

    /// <summary>
    /// Switches the driver between player input and the network test AI, showing the car's agent
    /// object while the AI drives.
    /// </summary>
    public void SwitchTestNetwork()
    {
        if (playerCar.ntTestAI.enabled == false)
        {
            input.enabled = false;
            playerCar.agent.gameObject.SetActive(true);
            playerCar.ntTestAI.enabled = true;
            playerCar.ntTestAI.StartAI();
        }
        else
        {
            input.enabled = true;
            playerCar.agent.gameObject.SetActive(false);
            playerCar.ntTestAI.enabled = false;
            playerCar.ntTestAI.StopAI();
        }
    }

    public void OnLeftRoomSplashScreen_TryAgain()
    {
        SceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// The trigger type changes nothing. Any car touching the bounds stops, loses all input and is
    /// moved to 1.5 units above the world origin with no rotation; any other object is destroyed.
    /// </summary>
    public void OnBoundingTrigger(BoundingTrigger boundingTrigger, BoundingTrigger.Type type, Collider collider)
    {
        switch (type)
        {
            case BoundingTrigger.Type.Enter:
                break;
            case BoundingTrigger.Type.Stay:
                break;
            case BoundingTrigger.Type.Exit:
                break;
        }

        var car = collider.gameObject.GetComponentInParent<Car>();
        if (car != null)
        {
            car.controller.cachedRigidbody.velocity = Vector3.zero;
            car.controller.cachedRigidbody.angularVelocity = Vector3.zero;
            car.controller.throttleInput = 0f;
            car.controller.brakeInput = 0f;
            car.controller.handbrakeInput = 0f;
            car.controller.steerInput = 0f;

            car.transform.position = Vector3.zero + Vector3.up * 1.5f;
            car.transform.rotation = Quaternion.identity;
        }
        else
        {
            Destroy(collider.gameObject);
        }
    }

    public void OnPaused(bool paused)
    {
        playerCar.carPhotonViewManager.Paused(paused);
    }
    #endregion Event handlers

    #region Private methods

    /// <summary>
    /// Picks the marker prefab for the role, defaulting to the driver marker, and has the car's map
    /// marker instantiate it on the map.
    /// </summary>
    public void AddMapMarker(Car car, MarkerType markerType)
    {
        RectTransform marker;
        switch (markerType)
        {
            case MarkerType.Thief:
                marker = thiefCarMarker;
                break;
            case MarkerType.Police:
                marker = policeCarMarker;
                break;
            case MarkerType.Driver:
                marker = driverCarMarker;
                break;
            case MarkerType.Player:
                marker = playerCarMarker;
                break;
            default:
                marker = driverCarMarker;
                break;
        }
        car.mapMarker.IntantiateMarker(marker, map);
    }

    /// <summary>
    /// Destroys every barricade object and sets the array entries to null, keeping the array's
    /// length.
    /// </summary>
    private void DestroyBarricades()
    {
        if (barricades != null && barricades.Length > 0)
        {
            for (int i = 0; i < barricades.Length; i++)
            {
                Destroy(barricades[i].gameObject);
            }
            Array.Clear(barricades, 0, barricades.Length);
        }
    }
    private void ActivateBarricades(bool value)
    {
        if (barricades != null && barricades.Length > 0)
        {
            for (int i = 0; i < barricades.Length; i++)
            {
                GameObjectHelper.Activate(barricades[i], value);
            }
        }
    }
    /// <summary>
    /// The level is clamped to 0..1 before it becomes each barricade's activation ratio.
    /// </summary>
    private void SetActivationRatioBarricade(float value)
    {
        if (barricades != null && barricades.Length > 0)
        {
            for (int i = 0; i < barricades.Length; i++)
            {
                barricades[i].activationRatio = Mathf.Clamp01(value);
            }
        }
    }

    public void SetLevelPanel(float level, bool up)
    {
        GameObjectHelper.Activate(levelUp, up);
        GameObjectHelper.Activate(levelDown, !up);
        // The shown level is the fraction times levels, truncated: 0.37 gives 7.
        levelText.text = string.Format("{0}", (int)(level * levels));
    }

    /// <summary>
    /// Each aid's ratio comes from prefs, and the aid is switched on only when its ratio is above
    /// 0.
    /// </summary>
    public void SetPlayerCarAids()
    {
        if (!playerCar)
        {
            return;
        }
        playerCar.controller.tractionControlRatio = PlayerPrefsObject.tractionControl();
        playerCar.controller.brakeAssistRatio = PlayerPrefsObject.brakeAssist();
        playerCar.controller.steeringLimitRatio = PlayerPrefsObject.steeringLimit();
        playerCar.controller.steeringAssistRatio = PlayerPrefsObject.steeringAssist();
        playerCar.controller.tractionControl = PlayerPrefsObject.tractionControl() > 0;
        playerCar.controller.brakeAssist = PlayerPrefsObject.brakeAssist() > 0;
        playerCar.controller.steeringLimit = PlayerPrefsObject.steeringLimit() > 0;
        playerCar.controller.steeringAssist = PlayerPrefsObject.steeringAssist() > 0;
    }

    /// <summary>
    /// Only thief and police modes show a counts panel.
    /// </summary>
    public void InitCountsPanel()
    {
        switch (gameMode)
        {
            case AppConst.GameMode.Thief:
                GameObjectHelper.Activate(thiefCountsPanel, true);
                GameObjectHelper.Activate(policeCountsPanel, false);
                SetCountsText();
                break;
            case AppConst.GameMode.Police:
                GameObjectHelper.Activate(thiefCountsPanel, false);
                GameObjectHelper.Activate(policeCountsPanel, true);
                SetCountsText();
                break;
            case AppConst.GameMode.None:
            case AppConst.GameMode.CarTest:
            default:
                GameObjectHelper.Activate(thiefCountsPanel, false);
                GameObjectHelper.Activate(policeCountsPanel, false);
                break;
        }
    }

    /// <summary>
    /// Shows won/chases(percent%), with the percent from MathHelper.PercentToInt; other modes hide
    /// both panels.
    /// </summary>
    public void SetCountsText()
    {
        int percent = 0;
        switch (gameMode)
        {
            case AppConst.GameMode.Thief:
                percent = MathHelper.PercentToInt(thief_mode_won_count, thief_mode_chase_count);
                thiefCountsText.text = string.Format("{0}/{1}({2}%)", thief_mode_won_count, thief_mode_chase_count, percent);
                break;
            case AppConst.GameMode.Police:
                percent = MathHelper.PercentToInt(police_mode_won_count, police_mode_chase_count);
                policeCountsText.text = string.Format("{0}/{1}({2}%)", police_mode_won_count, police_mode_chase_count, percent);
                break;
            case AppConst.GameMode.None:
            case AppConst.GameMode.CarTest:
            default:
                GameObjectHelper.Activate(thiefCountsPanel, false);
                GameObjectHelper.Activate(policeCountsPanel, false);
                break;
        }
    }
    #endregion Private methods
}
