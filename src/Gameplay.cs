/*
 * Runs a driving session in one of several modes taken from GameScene.gameMode. Awake hides panels
 * and loads stored metrics. Start loads the city scene additively, spawns the player car and calls
 * the mode's start routine. Update passes each frame to the mode's update and then to
 * CollectMetrics. Each mode start destroys the scene objects that only other modes use, and
 * spawning places police on patrol circuits or a single thief on the main spline, each tuned by a
 * stored difficulty level.
 */
using EVP;
using FluffyUnderware.Curvy;
using GooglePlayGames;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class Gameplay : MonoBehaviour
{
    /// <summary>
    /// Selects which marker prefab AddMapMarker attaches to a car; AddMapMarker also falls back to
    /// the Driver marker.
    /// </summary>
    public enum MarkerType
    {
        Thief,
        Police,
        Driver,
        Player
    }

    /// <summary>
    /// Regular shares Free's value, so the two names compare equal; only Chase is a distinct state.
    /// </summary>
    public enum ThiefModeState
    {
        Free,
        Regular = Free,
        Chase
    }

    /// <summary>
    /// Passed to EndChase and SetFinishedPoliceChase; Catched also starts the police rest period in
    /// EndChase.
    /// </summary>
    public enum ThiefModeResult
    {
        Escape,
        Catched
    }

    /// <summary>
    /// Inspector default; Awake replaces it whenever GameScene.gameMode is anything other than
    /// None.
    /// </summary>
    [Header("General")]
    public AppConst.GameMode gameMode = AppConst.GameMode.Challenge;

    public VehicleCameraController cameraController = null;

    public RectTransform playerCarMarker = null;
    public RectTransform driverCarMarker = null;
    public RectTransform thiefCarMarker = null;
    public RectTransform policeCarMarker = null;
    public RectTransform challengeRaceMarker = null;
    public RectTransform policeSirenButton = null;

    /// <summary>
    /// SpawnPlayerCar draws one of these at random, so the array must hold at least one point.
    /// </summary>
    public Transform[] spawnPoints = null;

    public Text creditsText = null;

    public Text creditsInfoText = null;
    public Color creditsPositiveColor;
    public Color creditsNegativeColor;
    public AudioSource creditsAudio = null;

    public Radar radar = null;

    /// <summary>
    /// SetPlayerCar makes the player car the collector of every group, and SavePlayerPrefs saves
    /// each group.
    /// </summary>
    public CollectableGroup[] collectableGroups;

    public GameManager gameManager = null;

    public PhotonManager photonManager = null;

    public VehicleETCInput input = null;

    public Map map = null;

    public RectTransform allowedMaxSpeedPanel = null;

    public RectTransform mapPanel = null;
    public RectTransform gaugePanel = null;

    public RectTransform numbersPanel = null;

    /// <summary>
    /// SetPoliceCars hands these out round robin; every mode start except thief mode destroys them.
    /// </summary>
    public CurvySpline[] patrolCircuits;

    public Fade catchingPanel = null;
    public Fade escapingPanel = null;

    /// <summary>
    /// Thief mode keeps these hidden until a chase starts, and counts a player inside one as seen
    /// or caught; the other modes destroy them.
    /// </summary>
    public Barricade[] barricades;

    public RectTransform thiefCountsPanel = null;
    public Text thiefCountsText = null;

    [Header("Police Mode")]
    [Space(5)]
    public CurvySpline mainSpline = null;
    [Header("Thief Mode")]
    [Space(5)]
    public int policeCarsNum = 5;
    /// <summary>
    /// In thief mode, a speed above this while police can see the player starts the countdown
    /// toward a chase; it is compared directly with the controller's speed.
    /// </summary>
    public float defaultAllowedMaxSpeed = 22.22f;
    /// <summary>
    /// A catch needs the player below catchingSpeedThreshold and either within this radius of a
    /// police car or inside a barricade, for catchingTime seconds in a row.
    /// </summary>
    public float catchingRadius = 15f;
    public float catchingTime = 3f;
    public float catchingSpeedThreshold = 8.33f;
    /// <summary>
    /// Seconds after a caught chase during which Free does nothing; EndChase also waits this long
    /// after any chase before police collisions can start a new one.
    /// </summary>
    public float restorePoliceTime = 20f;
    public float timeToReachAllowedMaxSpeed = 2f;
    /// <summary>
    /// Escape is not checked until a chase has lasted this long; until then the police count as
    /// seeing the player.
    /// </summary>
    public float minChaseDuration = 10f;
    /// <summary>
    /// Seconds the player must stay unseen in thief mode to escape.
    /// </summary>
    public float timeToEscape = 10f;

    public StaminiaBar thiefStaminiaBar = null;
    /// <summary>
    /// Police mode: PoliceModeUpdate only runs its sight test while CheckRadiusYZero is false for
    /// the thief with this radius, and an unseen thief escapes after thiefTimeToEscape seconds.
    /// </summary>
    public float thiefCatchingRadius = 30f;
    public float thiefTimeToEscape = 5f;

    public AlphaTransition thiefCatchedSplashScreen = null;
    public AlphaTransition thiefEscapedSplashScreen = null;

    public RectTransform policeCountsPanel = null;
    public Text policeCountsText = null;

    [Header("Car Test Mode")]
    [Space(5)]
    public float carTestDuration = 120;

    public AlphaTransition carTestEndSplashScreen = null;

    [Header("Multiplayer Mode")]
    [Space(5)]
    public ConnectionLoadingPanel connectionLoadingPanel = null;
    public AlphaTransition onLeftRoomSplashScreen = null;

    [Header("Challenge Mode")]
    [Space(5)]
    public ChallengeManager challengeManager = null;
    public RaceHUD raceHUD = null;
    public ChallengeLoadingPanel challengeLoadingPanel = null;

    [Header("Level Panel")]
    [Space(5)]
    public RectTransform levelPanel = null;
    public Text levelText = null;
    public Image levelUp = null;
    public Image levelDown = null;

    /// <summary>
    /// Turns a stored level fraction into the number on the level panel, and is passed to
    /// GameSettings.GetLevel.
    /// </summary>
    private int levels = 20;

    /// <summary>
    /// Bounds and starting level that GameSettings.GetLevel uses for the police opponents in thief
    /// mode; the thief set below plays the same role in police mode.
    /// </summary>
    [NonSerialized]
    private float defaultPoliceMaxTireFriction = 2.5f;
    [NonSerialized]
    private float defaultPoliceMinTireFriction = 1f;
    [NonSerialized]
    private float defaultPoliceMaxForceCurveShape = .99999f;
    [NonSerialized]
    private float defaultPoliceMinForceCurveShape = .5f;
    [NonSerialized]
    private int defaultPoliceStartingLevel = 5;
    [NonSerialized]
    private float defaultThiefMaxTireFriction = 2.5f;
    [NonSerialized]
    private float defaultThiefMinTireFriction = 1f;
    [NonSerialized]
    private float defaultThiefMaxForceCurveShape = .99999f;
    [NonSerialized]
    private float defaultThiefMinForceCurveShape = .5f;
    [NonSerialized]
    private int defaultThiefStartingLevel = 3;

    public Car playerCar { get; private set; }

    public ThiefModeState thiefModeState { get; private set; }

    /// <summary>
    /// Absolute Time.time deadline, where 0 means no countdown is running; thief mode times the
    /// player's escape with it and police mode times the thief's.
    /// </summary>
    private float timeToEscapeTimeout;

    /// <summary>
    /// Catch deadline in thief mode; 0 means not counting.
    /// </summary>
    private float catchingTimeout;

    private Camera currentCamera;

    public float elapsedTime { get; private set; }
    public float totalDistance { get; private set; }

    public float currentChaseElapsedTime { get; private set; }

    /// <summary>
    /// Lifetime counters; LoadMetrics loads them and SavePlayerPrefs saves them only when their own
    /// mode is active.
    /// </summary>
    public int thief_mode_chase_count { get; private set; }

    public int thief_mode_won_count { get; private set; }

    public int police_mode_chase_count { get; private set; }

    public int police_mode_won_count { get; private set; }

    public MathHelper.Unit unit { get; private set; }

    /// <summary>
    /// CollectMetrics treats a zero lastPosition together with a zero startTime as its first frame.
    /// </summary>
    private Vector3 lastPosition;
    private Vector3 deltaPosition;

    private float startTime;

    public string unitSpeedLabel { get; private set; }
    public string unitLengthLabel { get; private set; }
    public float unitSpeedFactor { get; private set; }
    public float unitLengthFactor { get; private set; }

    /// <summary>
    /// True while the thief-mode player is over the allowed speed and either seen by police or
    /// already counting down.
    /// </summary>
    public bool isInInfregement { get; private set; }

    public bool isEscaping { get; private set; }

    public bool isCatching { get; private set; }

    /// <summary>
    /// Set when a caught chase ends; the first Free pass after restorePoliceTimeout clears it.
    /// </summary>
    public bool restoringAfterChase { get; private set; }

    private float restorePoliceTimeout;

    /// <summary>
    /// Credits read from prefs; creditsAccum holds this session's change, never below 0, until
    /// SavePlayerPrefs writes the sum of the two.
    /// </summary>
    private int currentCredits;
    private int creditsAccum;

    /// <summary>
    /// Keep at most one chase pass and one chase start running: each coroutine clears its own
    /// handle when it ends, and EndChase stops both.
    /// </summary>
    private Coroutine chaseCoroutine;
    private Coroutine startChaseCoroutine;

    private List<Car> policeCars;

    /// <summary>
    /// float.MaxValue means no speeding countdown; Free sets a real deadline and compares Time.time
    /// against it.
    /// </summary>
    private float timeToReachAllowedMaxSpeedTimeout = float.MaxValue;

    /// <summary>
    /// Police car whose siren FindClosestSirenAndMuteOthers last left playing; setting it to null
    /// makes the next pass apply the muting again.
    /// </summary>
    private Car lastClosestPolice = null;

    private float testTimeout;

    /// <summary>
    /// Difficulty record for the police opponents; SetPoliceCars loads it and
    /// SetFinishedPoliceChase rewrites it after each chase.
    /// </summary>
    private GameSettings.GameLevel policeGameLevel;

    private Car thiefCar = null;
    /// <summary>
    /// PoliceModeUpdate checks these to tell whether its sight ray hit the thief.
    /// </summary>
    private Collider[] thiefColliders = null;

    private GameSettings.GameLevel thiefGameLevel;

    /// <summary>
    /// Opponent tuning from the last GameSettings.GetLevel call; both chase modes share it, and the
    /// credit bonus formulas read opponentLevel.
    /// </summary>
    private float opponentLevel;
    private float opponentTireFriction;
    private float opponentForceCurveShape;

    /// <summary>
    /// Kept so SetPoliceCars can avoid spawning police on the control point that is the player's
    /// spawn transform.
    /// </summary>
    private Transform playerCarSpawnTransform = null;

    /// <summary>
    /// Total distance at which the next travel reward is paid; 0 means not yet computed.
    /// </summary>
    private float next10000m;
    private float next100m;

    private int creditsBy100m;

    #region MonoBehaviour
    /// <summary>
    /// Runs before OnEnable, so the mode taken from GameScene is already set when OnEnable picks
    /// which events to subscribe.
    /// </summary>
    private void Awake()
    {
        if (GameScene.gameMode != AppConst.GameMode.None)
        {
            gameMode = GameScene.gameMode;
        }

        // Loads lifetime distance, time, credits and the mode's chase counters before
        // InitCountsPanel displays them.
        LoadMetrics();
        LoadUnit();

        InitCountsPanel();

        GameObjectHelper.Activate(numbersPanel, true);
        GameObjectHelper.Activate(catchingPanel, false);
        GameObjectHelper.Activate(escapingPanel, false);
        thiefCatchedSplashScreen.Hide(true);
        thiefEscapedSplashScreen.Hide(true);
        carTestEndSplashScreen.Hide(true);
        onLeftRoomSplashScreen.Hide(true);
        connectionLoadingPanel.Hide();
        challengeLoadingPanel.Close();

        GameObjectHelper.Activate(creditsInfoText, false);
        GameObjectHelper.Activate(raceHUD, false);
        if (thiefStaminiaBar != null)
        {
            thiefStaminiaBar.gameObject.SetActive(false);
        }
        radar.Hide();

        // Only multiplayer keeps the Photon manager.
        if (gameMode != AppConst.GameMode.Multiplayer)
        {
            Destroy(FindObjectOfType<PhotonManager>());
        }
        if (gameMode != AppConst.GameMode.Challenge)
        {
            GameObjectHelper.Activate(challengeManager, false);
        }
        else
        {
            GameObjectHelper.Activate(challengeManager, true);
        }

        // Splits the 10 km reward over its hundred 100 m steps, rounded down; for example, 250
        // gives 2 per 100 m, and the full 250 is still paid at each 10 km.
        creditsBy100m = Mathf.FloorToInt(GameSettings.creditsByEach10Km / 100f);

        LoadingPanel.Show();
        // Start loads the city additively; these handlers mark it loaded and save progress when
        // this scene unloads.
        SceneManager.sceneLoaded += OnCityAdditiveSceneLoaded;
        SceneManager.sceneUnloaded += OnSceneUnloaded;
    }

    private bool citySceneLoaded = false;
    /// <summary>
    /// Acts only on the city scene loaded additively, then unsubscribes, so later scene loads are
    /// ignored. Multiplayer connects to Photon only at this point, after the city exists, and
    /// setting citySceneLoaded releases Start's wait.
    /// </summary>
    private void OnCityAdditiveSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == AppConst.citySceneName && mode == LoadSceneMode.Additive)
        {
            if (gameMode == AppConst.GameMode.Multiplayer)
            {
                connectionLoadingPanel.Show();
                photonManager.Connect();
            }
            SceneManager.sceneLoaded -= OnCityAdditiveSceneLoaded;
            citySceneLoaded = true;
        }
    }

    /// <summary>
    /// Saves progress once, when the scene named "GameScene" unloads, then stops listening.
    /// </summary>
    private void OnSceneUnloaded(Scene scene)
    {
        if (scene.name == "GameScene")
        {
            SavePlayerPrefs();
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }
    }

    /// <summary>
    /// Thief mode has nothing to subscribe here; SetPoliceCars adds its police collision handlers.
    /// </summary>
    private void OnEnable()
    {
        #region Subscribe to on events
        switch (gameMode)
        {
            case AppConst.GameMode.Thief:
                break;
            case AppConst.GameMode.Police:
                thiefCatchedSplashScreen.onAlphaFinish += CatchingThiefSplashScreen_OnAlphaFinish;
                thiefEscapedSplashScreen.onAlphaFinish += EscapingThiefSplashScreen_OnAlphaFinish;
                break;
            case AppConst.GameMode.Multiplayer:
                photonManager.onLocalJoinedRoom += OnLocalJoinedRoom;
                photonManager.onLocalLeftRoom += OnLocalLeftRoom;
                break;
            case AppConst.GameMode.CarTest:
                carTestEndSplashScreen.onAlphaFinish += CarTestEndSplashScreen_OnAlphaFinish;
                break;
        }
        #endregion Subscribe on events
    }

    /// <summary>
    /// Mirrors OnEnable; in thief mode it also detaches the collision handler from every spawned
    /// police car.
    /// </summary>
    private void OnDisable()
    {
        switch (gameMode)
        {
            case AppConst.GameMode.Thief:
                if (policeCars != null)
                {
                    foreach (var police in policeCars)
                    {
                        police.onCollisionEnter -= PoliceCar_OnCollisionEnter;
                    }
                }
                break;
            case AppConst.GameMode.Police:
                thiefCatchedSplashScreen.onAlphaFinish -= CatchingThiefSplashScreen_OnAlphaFinish;
                thiefEscapedSplashScreen.onAlphaFinish -= EscapingThiefSplashScreen_OnAlphaFinish;
                break;
            case AppConst.GameMode.Multiplayer:
                photonManager.onLocalJoinedRoom -= OnLocalJoinedRoom;
                photonManager.onLocalLeftRoom -= OnLocalLeftRoom;
                break;
            case AppConst.GameMode.CarTest:
                carTestEndSplashScreen.onAlphaFinish -= CarTestEndSplashScreen_OnAlphaFinish;
                break;
        }
    }

    /// <summary>
    /// Requests the city load first and runs the mode's start in the same frame; the rest waits for
    /// the city. If no player car was found, SetPlayerCar has already sent the game to the menu,
    /// and the coroutine stops with gameSceneStarted still false. Multiplayer spawns nothing here;
    /// its car appears once a room is joined.
    /// </summary>
    private IEnumerator Start()
    {
        SceneManager.LoadScene(AppConst.citySceneName, LoadSceneMode.Additive);

        #region Start Mode
        switch (gameMode)
        {
            case AppConst.GameMode.Challenge:
                SetPlayerCar();
                if (playerCar == null) yield break;
                ChallengeModeStart();
                break;
            case AppConst.GameMode.Thief:
                SetPlayerCar();
                if (playerCar == null) yield break;
                ThiefModeStart();
                break;
            case AppConst.GameMode.Police:
                SetPlayerCar();
                if (playerCar == null) yield break;
                PoliceModeStart();
                break;
            case AppConst.GameMode.Multiplayer:
                break;
            case AppConst.GameMode.CarTest:
                SetPlayerCar();
                if (playerCar == null) yield break;
                CarTestModeStart();
                break;
        }
        #endregion Start Mode

        // Calling steeringMode with null reads the stored mode instead of writing one.
        input.SetSteeringMode(PlayerPrefsObject.steeringMode(default(VehicleETCInput.SteeringMode?)));

        Resources.UnloadUnusedAssets();

        yield return new WaitUntil(() => citySceneLoaded); //Wait for unity load inner scene

        // Credits are read again once the city has loaded, and the session accumulator starts at
        // zero.
        currentCredits = PlayerPrefsObject.credits();
        creditsAccum = 0;
        creditsText.text = currentCredits.ToString("N0", LocalizationHelper.cultureInfo);

        // The map and gauge panels are switched on one frame apart, and the loading panel stays up
        // for another half second.
        yield return null;

        GameObjectHelper.Activate(mapPanel, PlayerPrefsObject.enableMap());

        yield return null;

        GameObjectHelper.Activate(gaugePanel, PlayerPrefsObject.enableGauge());

        yield return new WaitForSeconds(.5f);

        LoadingPanel.Hide();

        // Update stays idle until this flag is set.
        gameSceneStarted = true;
    }

    private bool gameSceneStarted = false;
    /// <summary>
    /// Nothing runs before Start finishes or while there is no player car, as in multiplayer before
    /// a room is joined.
    /// </summary>
    private void Update()
    {
        if (!gameSceneStarted) return;

        if (playerCar == null)
        {
            return;
        }

        #region update specific mode
        switch (gameMode)
        {
            case AppConst.GameMode.Thief:
                ThiefModeUpdate();
                break;
            case AppConst.GameMode.Police:
                PoliceModeUpdate();
                break;
            case AppConst.GameMode.Multiplayer:
                MultiplayerModeUpdate();
                break;
            case AppConst.GameMode.CarTest:
                CarTestModeUpdate();
                break;
            case AppConst.GameMode.Challenge:
                ChallengeModeUpdate();
                break;
        }
        #endregion update specific mode

        // Runs every frame in every mode, after the mode's own update.
        CollectMetrics();
    }

    private bool savedPlayerPrefs = false;
    /// <summary>
    /// Saves on pause because a paused mobile app may be killed without unloading the scene.
    /// Resuming clears the skip that the save on pause arms, so the save on leaving still runs.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            SavePlayerPrefs();
        }
        else
        {
            savedPlayerPrefs = false;
        }
    }
    #endregion MonoBehaviour

    #region ChallengeMode
    /// <summary>
    /// Keeps the challenge manager, race HUD and challenge loading panel, and removes the chase,
    /// car test and multiplayer objects. Init receives this instance, then the first challenge
    /// fills the level panel, so the challenges list must not be empty.
    /// </summary>
    private void ChallengeModeStart()
    {
        //Destroy panels
        if (carTestEndSplashScreen != null)
        {
            Destroy(carTestEndSplashScreen.gameObject);
        }
        if (catchingPanel != null)
        {
            Destroy(catchingPanel.gameObject);
        }
        if (escapingPanel != null)
        {
            Destroy(escapingPanel.gameObject);
        }
        if (patrolCircuits != null)
        {
            foreach (var circuit in patrolCircuits)
            {
                Destroy(circuit.gameObject);
            }
            patrolCircuits = null;
        }
        if (thiefCatchedSplashScreen != null)
        {
            Destroy(thiefCatchedSplashScreen.gameObject);
        }
        if (thiefEscapedSplashScreen != null)
        {
            Destroy(thiefEscapedSplashScreen.gameObject);
        }
        if (thiefStaminiaBar != null)
        {
            Destroy(thiefStaminiaBar.gameObject);
        }
        if (mainSpline != null)
        {
            Destroy(mainSpline.gameObject);
        }

        //Destroy Multiplayer Panel
        if (onLeftRoomSplashScreen != null)
        {
            Destroy(onLeftRoomSplashScreen.gameObject);
        }
        //Destroy allowed max speed panel
        if (allowedMaxSpeedPanel != null)
        {
            Destroy(allowedMaxSpeedPanel.gameObject);
        }

        DestroyBarricades();

        //Challenges level panel will be show when the game starts
        challengeManager.Init(this);
        challengeManager.challenges[0].SetGameplayLevelPanel();
    }

    private void ChallengeModeUpdate()
    {
    }
    #endregion ChallengeMode

    #region CarTestMode
    /// <summary>
    /// Removes every chase, challenge and multiplayer object and hides the level panel; the test
    /// ends carTestDuration seconds after this call.
    /// </summary>
    private void CarTestModeStart()
    {
        //Destroy panels
        if (catchingPanel != null)
        {
            Destroy(catchingPanel.gameObject);
        }
        if (escapingPanel != null)
        {
            Destroy(escapingPanel.gameObject);
        }
        if (patrolCircuits != null)
        {
            foreach (var circuit in patrolCircuits)
            {
                Destroy(circuit.gameObject);
            }
            patrolCircuits = null;
        }
        if (thiefCatchedSplashScreen != null)
        {
            Destroy(thiefCatchedSplashScreen.gameObject);
        }
        if (thiefEscapedSplashScreen != null)
        {
            Destroy(thiefEscapedSplashScreen.gameObject);
        }
        if (thiefStaminiaBar != null)
        {
            Destroy(thiefStaminiaBar.gameObject);
        }
        if (mainSpline != null)
        {
            Destroy(mainSpline.gameObject);
        }

        //Destroy Multiplayer Panel
        if (onLeftRoomSplashScreen != null)
        {
            Destroy(onLeftRoomSplashScreen.gameObject);
        }
        //Destroy Challenge Panel
        if (challengeManager != null)
        {
            Destroy(challengeManager.gameObject);
        }
        if (raceHUD != null)
        {
            Destroy(raceHUD.gameObject);
        }
        if (challengeLoadingPanel != null)
        {
            Destroy(challengeLoadingPanel.gameObject);
        }
        //Destroy allowed max speed panel
        if (allowedMaxSpeedPanel != null)
        {
            Destroy(allowedMaxSpeedPanel.gameObject);
        }

        GameObjectHelper.Activate(levelPanel, false);

        DestroyBarricades();

        testTimeout = Time.time + carTestDuration;
    }

    /// <summary>
    /// Once time is up, this calls Show on every later frame; when the splash finishes, its handler
    /// exits 2 seconds later.
    /// </summary>
    private void CarTestModeUpdate()
    {
        if (Time.time > testTimeout)
        {
            carTestEndSplashScreen.Show();
        }
    }
    #endregion CarTestMode

    #region ThiefMode
    /// <summary>
    /// Keeps the patrol circuits, the catching and escaping panels, and the barricades, which stay
    /// hidden until a chase starts; then spawns the police.
    /// </summary>
    private void ThiefModeStart()
    {
        //Destroy panels
        if (thiefCatchedSplashScreen != null)
        {
            Destroy(thiefCatchedSplashScreen.gameObject);
        }
        if (thiefEscapedSplashScreen != null)
        {
            Destroy(thiefEscapedSplashScreen.gameObject);
        }
        if (carTestEndSplashScreen != null)
        {
            Destroy(carTestEndSplashScreen.gameObject);
        }
        if (thiefStaminiaBar != null)
        {
            Destroy(thiefStaminiaBar.gameObject);
        }
        if (mainSpline != null)
        {
            Destroy(mainSpline.gameObject);
        }

        //Destroy Multiplayer Panel
        if (onLeftRoomSplashScreen != null)
        {
            Destroy(onLeftRoomSplashScreen.gameObject);
        }
        //Destroy Challenge Panel
        if (challengeManager != null)
        {
            Destroy(challengeManager.gameObject);
        }
        if (raceHUD != null)
        {
            Destroy(raceHUD.gameObject);
        }
        if (challengeLoadingPanel != null)
        {
            Destroy(challengeLoadingPanel.gameObject);
        }

        ActivateBarricades(false);

        SetPoliceCars();
    }

    /// <summary>
    /// In Free, runs the speeding check each frame. In Chase, starts a new ChaseCoroutine only
    /// after the previous pass has cleared its handle, so passes never overlap.
    /// </summary>
    private void ThiefModeUpdate()
    {
        if (thiefModeState == ThiefModeState.Free)
        {
            Free();
        }
        else if (thiefModeState == ThiefModeState.Chase)
        {
            if (chaseCoroutine == null)
            {
                chaseCoroutine = StartCoroutine(ChaseCoroutine());
            }
        }
    }
    #endregion ThiefMode

    #region PoliceMode
    /// <summary>
    /// Keeps mainSpline, which SetThiefCar needs to place the thief, plus the thief splash screens
    /// and the stamina bar, which stays hidden until the thief is first hit.
    /// </summary>
    private void PoliceModeStart()
    {
        //Destroy panels
        if (catchingPanel != null)
        {
            Destroy(catchingPanel.gameObject);
        }
        if (carTestEndSplashScreen != null)
        {
            Destroy(carTestEndSplashScreen.gameObject);
        }
        if (escapingPanel != null)
        {
            Destroy(escapingPanel.gameObject);
        }
        if (patrolCircuits != null)
        {
            foreach (var circuit in patrolCircuits)
            {
                Destroy(circuit.gameObject);
            }
            patrolCircuits = null;
        }

        //Destroy Multiplayer Panel
        if (onLeftRoomSplashScreen != null)
        {
            Destroy(onLeftRoomSplashScreen.gameObject);
        }
        //Destroy Challenge Panel
        if (challengeManager != null)
        {
            Destroy(challengeManager.gameObject);
        }
        if (raceHUD != null)
        {
            Destroy(raceHUD.gameObject);
        }
        if (challengeLoadingPanel != null)
        {
            Destroy(challengeLoadingPanel.gameObject);
        }
        //Destroy allowed max speed panel
        if (allowedMaxSpeedPanel != null)
        {
            Destroy(allowedMaxSpeedPanel.gameObject);
        }

        DestroyBarricades();

        SetThiefCar();

        radar.Hide();
        thiefStaminiaBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only an escaping thief can get away. While CheckRadiusYZero is false, a ray is cast from 2.5
    /// units above the player to half the thief's height against the Vehicle and Building layers.
    /// The thief counts as in sight only if the first hit is one of its own colliders. Sight, or
    /// CheckRadiusYZero turning true, disarms the countdown.
    /// </summary>
    private void PoliceModeUpdate()
    {
        if (thiefCar.thiefAI.thiefState == VehicleThiefAI.State.Escaping)
        {
            if (TransformHelper.CheckRadiusYZero(thiefCar.transform, playerCar.transform.position, thiefCatchingRadius) == false)
            {
                Ray ray = new Ray();
                ray.origin = playerCar.transform.position + Vector3.up * 2.5f;
                var thiefPosition = thiefCar.transform.position + Vector3.up * thiefCar.thiefAI.height * 0.5f;
                var direction = thiefPosition - ray.origin;
                ray.direction = direction.normalized;
                bool thiefInSight = false;
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, direction.magnitude, LayerMask.GetMask(new string[] { "Vehicle", "Building" })))
                {
                    foreach (var col in thiefColliders)
                    {
                        if (col == hit.collider)
                        {
                            thiefInSight = true;
                            break;
                        }
                    }
                }

                if (!thiefInSight)
                {
                    // 0 means no countdown yet, so the first unseen frame only sets the deadline;
                    // a later frame past it ends the chase.
                    if (timeToEscapeTimeout == 0f)
                    {
                        timeToEscapeTimeout = Time.time + thiefTimeToEscape;
                    }
                    else
                    {
                        if (Time.time > timeToEscapeTimeout)
                        {
                            EndThiefChase();
                        }
                    }
                }
                else
                {
                    timeToEscapeTimeout = 0f;
                }
            }
            else
            {
                timeToEscapeTimeout = 0f;
            }
        }
    }
    #endregion PoliceMode

    #region MultiplayerMode
    /// <summary>
    /// Called from OnLocalJoinedRoom once the player car exists. mainSpline is kept only when the
    /// car has ntTestAI, which is pointed at it but left disabled until SwitchTestNetwork turns it
    /// on.
    /// </summary>
    private void MultiplayerModeStart()
    {
        //Destroy panels
        if (catchingPanel != null)
        {
            Destroy(catchingPanel.gameObject);
        }
        if (carTestEndSplashScreen != null)
        {
            Destroy(carTestEndSplashScreen.gameObject);
        }
        if (escapingPanel != null)
        {
            Destroy(escapingPanel.gameObject);
        }
        if (patrolCircuits != null)
        {
            foreach (var circuit in patrolCircuits)
            {
                Destroy(circuit.gameObject);
            }
            patrolCircuits = null;
        }
        if (thiefCatchedSplashScreen != null)
        {
            Destroy(thiefCatchedSplashScreen.gameObject);
        }
        if (thiefEscapedSplashScreen != null)
        {
            Destroy(thiefEscapedSplashScreen.gameObject);
        }
        if (thiefStaminiaBar != null)
        {
            Destroy(thiefStaminiaBar.gameObject);
        }

        //Destroy Challenge Panel
        if (challengeManager != null)
        {
            Destroy(challengeManager.gameObject);
        }
        if (raceHUD != null)
        {
            Destroy(raceHUD.gameObject);
        }
        if (challengeLoadingPanel != null)
        {
            Destroy(challengeLoadingPanel.gameObject);
        }
        //Destroy allowed max speed panel
        if (allowedMaxSpeedPanel != null)
        {
            Destroy(allowedMaxSpeedPanel.gameObject);
        }

        DestroyBarricades();

        GameObjectHelper.Activate(levelPanel, false);

        if (playerCar.ntTestAI != null)
        {
            playerCar.ntTestAI.enabled = false;
            playerCar.ntTestAI.target = playerCar.transform;
            playerCar.ntTestAI.spline = mainSpline;
            playerCar.ntTestAI.ntTestState = VehicleNetworkTestAI.State.FollowSpline;
        }
        else
        {
            if (mainSpline != null)
            {
                Destroy(mainSpline.gameObject);
            }
        }

        radar.Show();
    }

    private void MultiplayerModeUpdate()
    {
    }
    #endregion MultiplayerMode

    #region Spawn

    /// <summary>
    /// When no car is set yet, picks the prefab by mode: a civil car for thief, a police car for
    /// police, the test car or the selected car otherwise. Then spawns it and binds input, camera,
    /// map marker, driving aids and collectables to it.
    /// </summary>
    private void SetPlayerCar()
    {
        #region Set currently car
        if (playerCar == null)
        {
            if (gameMode == AppConst.GameMode.Thief)
            {
                playerCar = GameSettings.GetSelectedCivilCarPrefab();
                if (playerCar != null)
                {
                    PlayerPrefsObject.selectedCar(playerCar.name);
                }
            }
            else if (gameMode == AppConst.GameMode.Police)
            {
                playerCar = GameSettings.GetSelectedPoliceCarPrefab();
                if (playerCar != null)
                {
                    PlayerPrefsObject.selectedCar(playerCar.name);
                }
            }
            else if (gameMode == AppConst.GameMode.CarTest)
            {
                if (GameScene.testCarSetting != null)
                {
                    playerCar = GameSettings.GetCarPrefab(GameScene.testCarSetting.name);
                }
                else
                {
                    playerCar = GameSettings.GetSelectedCarPrefab();
                }
            }
            else
            {
                playerCar = GameSettings.GetSelectedCarPrefab();
            }
        }
        #endregion Set currently car

        #region If the player's car was deleted, go to the Menu
        // No car found: return to the menu; every caller checks playerCar for null and stops.
        if (playerCar == null)
        {
            MenuScene.LoadScene(false, true);
            return;
        }
        #endregion If the player's car was deleted, go to the Menu

        #region Spawn car
        Vector3 carPosition;
        Quaternion carRotation;
        SpawnPlayerCar(out carPosition, out carRotation);

        // Only a prefab is instantiated. Multiplayer creates a network car; the other modes remove
        // the network test AI and Photon components from the local instance.
        if (GameObjectHelper.IsPrefab(playerCar))
        {
            if (gameMode == AppConst.GameMode.Multiplayer)
            {
                playerCar = Car.InstantiateNetworkCar(playerCar, Car.Mode.Player, carPosition, carRotation);
            }
            else
            {
                playerCar = Car.InstantiateCar(playerCar, Car.Mode.Player, carPosition, carRotation);
                var ai = playerCar.GetComponent<VehicleNetworkTestAI>();
                if (ai != null)
                {
                    Destroy(ai);
                }
                if (playerCar.carPhotonViewManager != null)
                {
                    Destroy(playerCar.carPhotonViewManager);
                }
                if (playerCar.photonView)
                {
                    Destroy(playerCar.photonView);
                }
            }
            playerCar.name = string.Format("PlayerCar_{0}", playerCar.name);
        }
        if (playerCar == null)
        {
            throw new Exception("currentCar == null");
        }
        #endregion Spawn car

        if (policeSirenButton != null)
        {
            policeSirenButton.gameObject.SetActive(playerCar.isPoliceCar);
        }

        #region Map
        // The marker matches the role: thief in thief mode, police in police mode, player
        // otherwise.
        if (gameMode == AppConst.GameMode.Thief)
        {
            AddMapMarker(playerCar, MarkerType.Thief);
        }
        else if (gameMode == AppConst.GameMode.Police)
        {
            AddMapMarker(playerCar, MarkerType.Police);
        }
        else
        {
            AddMapMarker(playerCar, MarkerType.Player);
        }
        #endregion Map

        #region Bind UI with current car
        input.SetTarget(playerCar.controller);
        input.onCameraChanged.AddListener(playerCar.OnCameraChanged);

        input.onRearViewPress.AddListener(playerCar.RearViewCamera);
        input.onRearViewUp.AddListener(playerCar.RestoreCurrentCamera);
        playerCar.input = input;

        // Initialize Camera manager
        playerCar.OnCameraChanged(cameraController.mode);
        // Initialize camera
        cameraController.target = playerCar.transform;
        cameraController.ResetCamera();
        #endregion Bind UI with current car

        SetPlayerCarAids();

        #region Collectables
        foreach (var collectableGroup in collectableGroups)
        {
            collectableGroup.collector = playerCar.transform;
        }
        #endregion Collectables
    }

    /// <summary>
    /// Spawns policeCarsNum police at random control points, taking patrol circuits round robin;
    /// for example, 5 cars on 2 circuits use circuits 0, 1, 0, 1, 0. The stored level, counted as
    /// won on a first run, limits the car classes drawn and sets tire friction, force curve shape,
    /// barricade ratio and the level panel. At least one police car setting must match the allowed
    /// classes.
    /// </summary>
    private void SetPoliceCars()
    {
        policeGameLevel = PlayerPrefsHelper.GetObject("policeGameLevel", new GameSettings.GameLevel() { won = true });

        GameSettings.GetLevel(policeGameLevel, levels, defaultPoliceStartingLevel, defaultPoliceMinTireFriction, defaultPoliceMaxTireFriction, defaultPoliceMinForceCurveShape, defaultPoliceMaxForceCurveShape, out opponentLevel, out opponentTireFriction, out opponentForceCurveShape);

        var allowedCarClasses = GameSettings.GetAllowedCarClasses(playerCar.carClass, opponentLevel);

        policeCars = new List<Car>();

        var allowedPoliceCars = GameSettings.GetCarSettings().Where(cs => cs.isPoliceCar && allowedCarClasses.Contains(cs.carClass)).ToArray();

        GameSettings.CarGameSetting randomPoliceCar = null;
        Car police = null;

        CurvySpline patrolCircuit;
        CurvySplineSegment randomControlPoint;

        int circuitIndex = 0;

        RandomHelper.Seed(RandomHelper.SeedType.Realtime);

        for (int i = 0; i < policeCarsNum; i++)
        {
            patrolCircuit = patrolCircuits[circuitIndex];

            int tries = 0;

            // Retries up to 20 times while the drawn point is the player's spawn transform; after
            // that the last draw is used.
            do
            {
                randomControlPoint = CurvySplineHelper.RandomControlPoint(patrolCircuit);
                tries++;
            } while (playerCarSpawnTransform == randomControlPoint.transform && tries < 20);

            randomPoliceCar = allowedPoliceCars[RandomHelper.Range(0, allowedPoliceCars.Length)];
            police = Car.InstantiateCar
            (
                GameSettings.GetCarPrefab(randomPoliceCar.name),
                Car.Mode.Police,
                VectorHelper.YZero(randomControlPoint.transform.position) + Vector3.up * .4f,
                randomControlPoint.transform.rotation
            );
            police.name = string.Format("AI_{0}_#{1:D2}", police.name, i);
            police.policeAI.patrolCircuit = patrolCircuit;
            police.policeAI.target = playerCar.transform;
            police.policeAI.policeState = VehiclePoliceAI.State.Patrol;
            police.policeAI.StartAI();
            // StartChase and OnDisable remove this handler, and EndChase adds it back after
            // restorePoliceTime.
            police.onCollisionEnter += PoliceCar_OnCollisionEnter;

            AddMapMarker(police, MarkerType.Police);

            policeCars.Add(police);

            circuitIndex++;
            if (circuitIndex >= patrolCircuits.Length)
            {
                circuitIndex = 0;
            }
        }

        SetPoliceCarsLevel(opponentTireFriction, opponentForceCurveShape);

        SetActivationRatioBarricade(opponentLevel);

        SetLevelPanel(opponentLevel, policeGameLevel.won);
    }

    /// <summary>
    /// Replaces any current thief with a random non-police car of an allowed class, placed at a
    /// random point on mainSpline in the FindPolice state. It reads "thiefGameLevel", so the splash
    /// handlers store the result before calling this. At least one matching car setting must exist.
    /// </summary>
    private void SetThiefCar()
    {
        if (thiefCar != null)
        {
            Destroy(thiefCar.gameObject);
        }

        thiefGameLevel = PlayerPrefsHelper.GetObject("thiefGameLevel", new GameSettings.GameLevel() { won = true });

        GameSettings.GetLevel(thiefGameLevel, levels, defaultThiefStartingLevel, defaultThiefMinTireFriction, defaultThiefMaxTireFriction, defaultThiefMinForceCurveShape, defaultThiefMaxForceCurveShape, out opponentLevel, out opponentTireFriction, out opponentForceCurveShape);

        var allowedCarClasses = GameSettings.GetAllowedCarClasses(playerCar.carClass, opponentLevel);

        var allowedThiefCars = GameSettings.GetCarSettings().Where(cs => !cs.isPoliceCar && allowedCarClasses.Contains(cs.carClass)).ToArray();

        GameSettings.CarGameSetting randomThiefCar = allowedThiefCars[RandomHelper.Range(0, allowedThiefCars.Length)];

        var randomControlPoint = CurvySplineHelper.RandomControlPoint(mainSpline);
        var thiefState = VehicleThiefAI.State.FindPolice;

        thiefCar = Car.InstantiateCar
        (
            GameSettings.GetCarPrefab(randomThiefCar.name),
            Car.Mode.Thief,
            VectorHelper.YZero(randomControlPoint.transform.position) + Vector3.up * .4f,
            randomControlPoint.transform.rotation,
            null
        );
        thiefCar.name = string.Format("AI_{0}", thiefCar.name);
        thiefCar.thiefAI.target = playerCar.transform;
        thiefCar.thiefAI.spline = mainSpline;
        thiefCar.thiefAI.SetThiefState(thiefState);
        thiefCar.thiefAI.StartAI();

        AddMapMarker(thiefCar, MarkerType.Thief);

        thiefCar.thiefAI.onCollision += ThiefCar_OnCollision;

        radar.AddMarker(thiefCar.transform);

        thiefColliders = thiefCar.GetComponentsInChildren<Collider>();

        thiefCar.thiefAI.antiRoll = .3f;

        thiefCar.thiefAI.tireFriction = opponentTireFriction;
        thiefCar.thiefAI.forceCurveShape = opponentForceCurveShape;

        SetLevelPanel(opponentLevel, thiefGameLevel.won);
    }

    /// <summary>
    /// Picks a random spawn point, sets the height to 0.4 and keeps only the yaw, so a tilted spawn
    /// marker still gives a level car.
    /// </summary>
    private void SpawnPlayerCar(out Vector3 position, out Quaternion rotation)
    {
        playerCarSpawnTransform = spawnPoints[RandomHelper.Range(0, spawnPoints.Length)];

        position = Vector3.zero;
        position.x = playerCarSpawnTransform.position.x;
        position.y = .4f;
        position.z = playerCarSpawnTransform.position.z;

        Vector3 eulerAngles = playerCarSpawnTransform.rotation.eulerAngles;
        eulerAngles.x = 0f;
        eulerAngles.z = 0f;
        rotation = Quaternion.Euler(eulerAngles);
    }
    #endregion Spawn
}
