/*
 * Race challenge that loads a track scene additively, fills the grid with AI opponents in Compete
 * mode and adds the player as a race driver. Play works out the leveled values and opponent
 * difficulty through PreparePanel, then loads the scene once the loading panel has faded in.
 * OnSceneLoaded starts Prepare, which builds the drivers while advancing the progress bar, then
 * hides the panel and initializes the race controller. The controller's onInit starts the
 * countdown, and onRaceStart enables the player's controls. Exit settles the result (credits,
 * records, leaderboard, saved level) before the base Exit. ExitRace then removes the opponents and
 * the player's driver component, restores the car pose and unloads the scene, and OnSceneUnloaded
 * hides the loading panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Linq;

public class ChallengeRace : Challenge
{
    [Header("Race")]
    [Space(5f)]
    public string    sceneName;

    /// <summary>
    /// direction is handed to the race controller; laps applies only in Compete, because Practice
    /// uses int.MaxValue.
    /// </summary>
    public int       direction = 1;
    public RaceHUD   raceHUD;
    public int       laps = 3;

    RaceController raceController;

    /// <summary>
    /// levels and the default bounds below are passed to GameSettings.GetLevel, which turns the
    /// saved level record into opponent level, tire friction and force curve shape.
    /// </summary>
    int levels = 20;
    GameSettings.GameLevel gameLevel;
    float opponentLevel;
    float opponentTireFriction;
    float opponentForceCurveShape;

    [System.NonSerialized]
    float defaultMaxTireFriction = 2.5f;
    [System.NonSerialized]
    float defaultMinTireFriction = 1f;

    [System.NonSerialized]
    float defaultMaxForceCurveShape = 0.99999f;
    [System.NonSerialized]
    float defaultMinForceCurveShape = 0.5f;

    [System.NonSerialized]
    int defaultStartingLevel = 5;

    /// <summary>
    /// Best lap per race index, stored in player prefs under "challengeRace_{index}_bestLapTime",
    /// for example "challengeRace_2_bestLapTime"; FinalizeRace passes a value to store it, and
    /// other callers pass none to read it.
    /// </summary>
    public static float historicBestLapTime(int index, float? value = null)
    {
        float? _value = null;
        string key    = string.Format("{0}_{1}_{2}", "challengeRace", index, "bestLapTime");
        return PlayerPrefsHelper.GetSetFloatProperty(ref _value, key, value, float.MaxValue);
    }

    public static float historicBestRaceTime(int index, float? value = null)
    {
        float? _value = null;
        string key    = string.Format("{0}_{1}_{2}", "challengeRace", index, "bestRaceTime");
        return PlayerPrefsHelper.GetSetFloatProperty(ref _value, key, value, float.MaxValue);
    }

    public override void Play(ChallengePlayMode playMode)
    {
        base.Play(playMode);

        // Opponent values are zeroed here and refilled by the PreparePanel call just after.
        opponentLevel         = 0f;
        opponentTireFriction  = 0f;
        opponentForceCurveShape = 0f;

        PreparePanel();
        challengeManager.loadingPanel.Show(delegate {
            // Subscribing just before LoadSceneAsync lets the handler catch this load; both steps
            // wait until the loading panel has faded in.
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);  
        }, 0f);
    }

    public override void Exit()
    {
        // The result is settled before the base Exit, because ChallengeManager.Exit reads
        // earnedCredits and updateCredits right after this method returns.
        FinalizeRace(raceController.playerRaceDriver.finalPosition);

        base.Exit();
        challengeManager.loadingPanel.Show(delegate {
            StartCoroutine(ExitRace());
        }, 0f);
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        // Unsubscribing first keeps later scene loads from running Prepare again.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        StartCoroutine(Prepare());
    }

    void OnSceneUnloaded(Scene scene) {
        Resources.UnloadUnusedAssets();
        SceneManager.sceneUnloaded -= OnSceneUnloaded;
        challengeManager.loadingPanel.progressBarValue = 0f;
        // After the fade-out, car controls are turned back on if they are still disabled.
        challengeManager.loadingPanel.Hide(delegate () {
            if (playerCar.input.disabledCarControls)
                playerCar.input.disabledCarControls = false;
        }); 
    }

    IEnumerator Prepare()
    {
        // Progress steps: in Compete there are 2 plus the number of grid slots, and each step adds
        // 1 over that total. With 6 slots that is 8 steps of 0.125, added once before the loop and
        // once per opponent, after which the bar is set to 1; Practice uses two steps of 0.5 and
        // adds one.
        float progressSteps = 2f;

        raceController = FindObjectOfType<RaceController>();
        raceController.direction = direction;

        RaceTrackGridPosition[] positions = raceController.gridPositions;

        if (playMode == ChallengePlayMode.Compete) {
            
            progressSteps  += positions.Length;
            progressSteps =  1f / progressSteps;

            GameSettings.CarGameSetting selected = null;
            // Opponent cars come only from settings whose class is allowed for the player's class
            // at the current opponent level.
            Car.CarClass[] allowedCarClasses     = GameSettings.GetAllowedCarClasses(playerCar.carClass, opponentLevel);
            GameSettings.CarGameSetting[] carSettings = GameSettings.GetCarSettings().Where(cs => allowedCarClasses.Contains(cs.carClass)).ToArray();

            challengeManager.loadingPanel.progressBarValue += progressSteps;
            yield return null;

            // Seeding from real time makes the opponent picks differ between runs.
            RandomHelper.Seed(RandomHelper.SeedType.Realtime);

            // One opponent per grid slot except the last, which belongs to the player. With 6
            // slots, opponents get driver numbers 1 to 5 and the player gets 6.
            for (int i = 0; i < positions.Length - 1; i++) {
                selected = carSettings[RandomHelper.Range(0, carSettings.Length)];

                Car prefab = GameSettings.GetCarPrefab(selected.name);
                Car car    = Car.InstantiateCar(prefab, Car.Mode.Race);

                car.name                 = string.Format("#{0} - {1}", i, "Driver_" + i);
                gameplay.AddMapMarker(car, Gameplay.MarkerType.Driver);

                RaceDriver raceDriver              = car.gameObject.AddComponent<RaceDriver>();
                raceDriver.SetDriver(i + 1, "Driver_" + i, false, car.raceDriverAI, raceController.track, raceController.direction, car.controller.cachedRigidbody, car.positionSensorTransform, raceController.alternativeTrack, raceController.gridDistance);

                // Each opponent starts driving on the same onRaceStart event as the player.
                raceController.onRaceStart.AddListener(raceDriver.StartRace);
                raceController.AddDriver(raceDriver);

                challengeManager.loadingPanel.progressBarValue += progressSteps;
                // Yielding one frame per opponent lets the progress bar redraw during loading.
                yield return null;
            }
        }
        else
        {
            progressSteps        =  1f / progressSteps;

            challengeManager.loadingPanel.progressBarValue += progressSteps;
            yield return null;
        }

        // Runs before the player's driver is added; it skips player drivers in any case.
        SetCarsLevel(opponentTireFriction, opponentForceCurveShape);

        RaceDriver playerRaceDriver              = playerCar.gameObject.AddComponent<RaceDriver>();
        playerRaceDriver.SetDriver(positions.Length, "PlayerCar_" + (positions.Length - 1), true, null, raceController.track, raceController.direction, playerCar.controller.cachedRigidbody, playerCar.positionSensorTransform, null, raceController.gridDistance);
        playerRaceDriver.SetHistoricRecords(historicBestLapTime(index), historicBestRaceTime(index));
        // Controls stay disabled until OnStart runs on race start.
        playerCar.input.disabledCarControls = true;

        // The car is reset to the zero position and identity rotation; on exit the pose saved by
        // ChallengeManager.Play restores it.
        playerCar.ResetCar(Vector3.zero, Quaternion.identity);
        raceController.onRaceStart.AddListener(playerRaceDriver.StartRace);
        raceController.onRaceStart.AddListener(OnStart);
        raceController.AddDriver(playerRaceDriver);

        raceController.onInit.AddListener(OnInit);
        raceController.onDriverRaceEnd.AddListener(OnDriverRaceEnd);
        // In Practice the lap count is int.MaxValue, so the race never ends by laps.
        raceController.laps = playMode == ChallengePlayMode.Practice ? int.MaxValue : laps;

        raceHUD.SetRaceController(raceController, playerRaceDriver);

        GameObjectHelper.Activate(raceHUD, true);

        challengeManager.loadingPanel.progressBarValue = 1f;

        // The full bar is held for one second, and the race controller is initialized only after
        // the fade-out ends.
        yield return new WaitForSeconds(1f);

        challengeManager.loadingPanel.progressBarValue = 0f;
        challengeManager.loadingPanel.Hide(delegate() {
            raceController.Init();
        });            
    }

    IEnumerator ExitRace()
    {
        yield return null;

        if (playMode == ChallengePlayMode.Compete)
        {
            // Opponent objects exist only in Compete, so only then are they destroyed; for the
            // player, only the RaceDriver component is removed, not the car.
            for (int i = 0; i < raceController.raceDrivers.Count; i++)
            {
                if (!raceController.raceDrivers[i].isPlayer)
                    Destroy(raceController.raceDrivers[i].gameObject);
            }
        }

        Destroy(raceController.playerRaceDriver);

        // Stops a countdown that is still running when the player leaves early.
        if (raceController.countdownCoroutine != null)
            StopCoroutine(raceController.countdownCoroutine);

        GameObjectHelper.Activate(raceHUD, false);

        // The car is put back before the scene unloads.
        challengeManager.RestoreInitialCarState();

        SceneManager.sceneUnloaded += OnSceneUnloaded;
        SceneManager.UnloadSceneAsync(sceneName);
    }

    void OnInit()
    {
        // The countdown starts once the controller has finished initializing.
        raceController.StartCountdown(8);
    }

    void OnDriverRaceEnd(RaceDriver driver)
    {
        if (driver.isPlayer)
        {
            // When the player finishes, the HUD shows the reward for their place.
            int earnedValue = GetEarnedValue(driver.finalPosition);
            raceHUD.SetFinalRewardText(earnedValue);
        }
    }

    void OnStart()
    {
        playerCar.input.disabledCarControls = false;
    }

    void SetCarsLevel(float tireFriction, float forceCurveShape) {
        for (int i = 0; i < raceController.raceDrivers.Count; i++) {
            if (raceController.raceDrivers[i].isPlayer)
                continue;

            var raceDriverAi = raceController.raceDrivers[i].raceDriverAI;

            // Pushes the opponent friction and curve shape into each AI driver and its controller.
            raceDriverAi.overrideControllerSetup = true;
            raceDriverAi.tireFriction = tireFriction;
            raceDriverAi.forceCurveShape = forceCurveShape;

            if (raceDriverAi.overrideControllerSetup) {
                raceDriverAi.controller.tireFriction = tireFriction;
                raceDriverAi.controller.forceCurveShape = forceCurveShape;
            }
        }
    }

    /// <summary>
    /// Payout by final place: 1st takes the full reward, 2nd 55% and 3rd 35%, each rounded down,
    /// while 4th to 6th lose 10%, 15% and 20%. For example, reward 1000 gives 1000, 550, 350, -100,
    /// -150 and -200, and any other place gives 0.
    /// </summary>
    int GetEarnedValue(int finalPosition) {
        int earnedValue = 0;
        switch (finalPosition)
        {
            case 1:
                earnedValue = leveledReward;
                break;

            case 2:
                earnedValue = Mathf.FloorToInt(leveledReward * 0.55f);
                break;

            case 3:
                earnedValue = Mathf.FloorToInt(leveledReward * 0.35f);
                break;

            case 4:
                earnedValue = Mathf.FloorToInt(leveledReward * -0.1f);
                break;

            case 5:
                earnedValue = Mathf.FloorToInt(leveledReward * -0.15f);
                break;

            case 6:
                earnedValue = Mathf.FloorToInt(leveledReward * -0.2f);
                break;
        }
        return earnedValue;
    }

    void FinalizeRace(int finalPosition) {
        // Credits and records are kept only in Compete mode when both the race and the player have
        // finished; otherwise the result is cleared, so leaving early earns 0.
        if (playMode == ChallengePlayMode.Compete && raceController.raceState == RaceController.RaceState.Finish && raceController.playerRaceDriver.driverState == RaceDriver.DriverState.Finish)
        {
            earnedCredits  = GetEarnedValue(finalPosition);
            updateCredits  = true;

            ChallengeRace.historicBestLapTime(index, raceController.playerRaceDriver.historicBestLapTime);
            ChallengeRace.historicBestRaceTime(index, raceController.playerRaceDriver.historicBestRaceTime); 

            // Reports the stored best lap rather than this run's.
            LeaderboardsHelper.GameServicesReportScore_ChallengeRaceBestLap(index, historicBestLapTime(index));

            // Saves the opponent level as a two-decimal string, with won set for a top-3 finish;
            // the next PreparePanel reads this record back.
            gameLevel = new GameSettings.GameLevel{ level = string.Format("{0:0.00}", opponentLevel), won = finalPosition <= 3 };
            PlayerPrefsHelper.SetObject("challengeRaceGameLevel", gameLevel);
        }
        else {
            earnedCredits = 0;
            updateCredits = false;
        }

        // Runs whether or not the race counted, so the level panel always reflects the saved
        // record.
        SetGameplayLevelPanel();
    }

    public override void PreparePanel()
    {
        // With nothing saved, the default record has won set to true.
        gameLevel = PlayerPrefsHelper.GetObject("challengeRaceGameLevel", new GameSettings.GameLevel{ won = true });
        GameSettings.GetLevel(gameLevel, levels, defaultStartingLevel, defaultMinTireFriction, defaultMaxTireFriction, defaultMinForceCurveShape, defaultMaxForceCurveShape, out opponentLevel, out opponentTireFriction, out opponentForceCurveShape);

        // levelFactor is round(price × opponentLevel) times the distance of the player's class
        // from class C. For example, price 500, level 0.4 and a class two steps from C give 200 ×
        // 2 = 400, so the reward is (500 + 400) × 2 = 1800 and the price is 900; class C gives the
        // base values.
        int levelFactor = Mathf.RoundToInt(price * opponentLevel) * Mathf.Abs((int) playerCar.carClass - (int) Car.CarClass.C);

        leveledReward   = (price + levelFactor) * 2;
        levelFactor     = Mathf.RoundToInt(price * opponentLevel) * Mathf.Abs((int) playerCar.carClass - (int) Car.CarClass.C);
        leveledPrice    = price + levelFactor;
    }

    public override void SetGameplayLevelPanel() {
        gameLevel = PlayerPrefsHelper.GetObject("challengeRaceGameLevel", new GameSettings.GameLevel{ won = true });
        GameSettings.GetLevel(gameLevel, levels, defaultStartingLevel, defaultMinTireFriction, defaultMaxTireFriction, defaultMinForceCurveShape, defaultMaxForceCurveShape, out opponentLevel, out opponentTireFriction, out opponentForceCurveShape);
        
        // Reloads the saved level and passes the opponent level and won flag to the gameplay level
        // panel.
        challengeManager.gameplay.SetLevelPanel(opponentLevel, gameLevel.won);
    }
}
