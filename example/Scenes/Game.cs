// The game scene and the city: the part every mode uses (gameplay, input, camera, HUD, map,
// credits, pause menu, panels, spawn points, coins, bounds); each mode's own part comes from its hook.
using System;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    /// <summary>
    /// Builds every object the modes share and wires each to gameplay or manager before calling the
    /// five mode hooks at the end, so each hook finds those fields already set; GameChallenge, for
    /// example, reads gameplay.levelPanel.parent and gameplay.raceHUD, which only exist once this
    /// part has run.
    /// </summary>
    static partial void Game()
    {
        new GameObject("Directional Light", typeof(Light)).GetComponent<Light>().shadows = LightShadows.Hard;
        new GameObject("GroundMaterialManager", typeof(GroundMaterialManager));
        // The "MainCamera" tag is what Unity's Camera.main looks up, so the camera needs the tag
        // as well as the component.
        var camera = new GameObject("MainCamera", typeof(Camera), typeof(AudioListener), typeof(VehicleCameraController));
        camera.tag = "MainCamera";

        // Gameplay and GameManager point at each other; both links are set here, before any hook
        // can read either one.
        var gameplay = new GameObject("Gameplay").AddComponent<Gameplay>();
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.gameplay = gameplay;
        gameplay.gameManager = manager;
        gameplay.photonManager = new GameObject("PhotonManager").AddComponent<PhotonManager>();
        gameplay.cameraController = camera.GetComponent<VehicleCameraController>();
        gameplay.creditsPositiveColor = Color.green;
        gameplay.creditsNegativeColor = Color.red;
        gameplay.creditsAudio = gameplay.gameObject.AddComponent<AudioSource>();

        // Spawn points on the streets, facing the centre.
        Transform spawns = new GameObject("SpawnPoints").transform;
        // Each yaw gives one point on a 150 m ring. Yaw 0 has forward (0,0,1), so the point sits
        // at (0,0,-150) facing +z, toward the centre. Yaw 90 gives (-150,0,0) facing +x.
        gameplay.spawnPoints = new[] { 0, 90, 180, 270 }.Select(yaw =>
        {
            Transform t = Host.Child(spawns, "SpawnPoint" + yaw).transform;
            t.rotation = Quaternion.Euler(0, yaw, 0);
            // The position is derived from t.forward, so the rotation has to be set first; the
            // other order would put all four points at (0,0,-150).
            t.position = t.forward * -150f;
            return t;
        }).ToArray();

        // Coins: a gold row at z = 200 and a silver row at z = -200, x from -20 to 20.
        Transform collectables = new GameObject("Collectables").transform;
        // The two groups differ only in their id, their row's z and the Gameplay handler that
        // their pick-ups call.
        gameplay.collectableGroups = new[]
        {
            Coins(collectables, "Gold", CollectableGroup.CollectableGroupId.CollectableGroup_0, 200f, gameplay.GoldCollectablesGroup_OnPickUp),
            Coins(collectables, "Silver", CollectableGroup.CollectableGroupId.CollectableGroup_1, -200f, gameplay.SilverCollectablesGroup_OnPickUp),
        };

        // Bounds: four trigger walls at 245 m from the centre.
        for (int i = 0; i < 4; i++)
        {
            // The walls need no scale on the collider itself: the box's default unit size is
            // stretched by localScale below.
            var wall = new GameObject("Bound" + i, typeof(BoxCollider), typeof(BoundingTrigger));
            wall.GetComponent<BoxCollider>().isTrigger = true;
            // Wall i faces 90·i degrees and sits 245 m along its own forward. i = 0 lands at
            // (0,0,245) and i = 1 at (245,0,0). The 500 m length spans -250 to 250, so
            // neighbouring walls meet at the corners.
            wall.transform.rotation = Quaternion.Euler(0, 90 * i, 0);
            wall.transform.position = wall.transform.forward * 245f;
            wall.transform.localScale = new Vector3(500, 20, 10);
            // Every wall reports to the same Gameplay handler; no wall carries an index of its
            // own.
            wall.GetComponent<BoundingTrigger>().onTrigger.AddListener(gameplay.OnBoundingTrigger);
        }

        // The touch controls that VehicleETCInput reads.
        Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
        Transform controls = Panel(canvas, "Controls");
        gameplay.input = Ui<VehicleETCInput>(controls, "Input");
        // The joystick and button axes get plain names (Horizontal, Vertical, Handbrake, Camera,
        // RearView); the shown code reads no other name for them.
        Ui<ETCJoystick>(controls, "SteeringWheel").axisX.name = "Horizontal";
        Ui<ETCJoystick>(controls, "Pedals").axisY.name = "Vertical";
        foreach (string name in new[] { "Handbrake", "Camera", "RearView" }) Ui<ETCButton>(controls, name + "Control").axis.name = name;

        // HUD: numbers, gauge, map, radar, credits, level and counts.
        gameplay.numbersPanel = Panel(canvas, "NumbersPanel");
        // Each Hud call adds a Text plus a HUD component; the HUD.Type alone decides which value
        // that Text shows.
        Hud(gameplay.numbersPanel, "SpeedText", HUD.Type.Speed, gameplay);
        Hud(gameplay.numbersPanel, "SpeedUnitText", HUD.Type.SpeedUnit, gameplay);
        Hud(gameplay.numbersPanel, "GearText", HUD.Type.Gear, gameplay);
        Hud(gameplay.numbersPanel, "RPMText", HUD.Type.RPM, gameplay);
        Hud(gameplay.numbersPanel, "DistanceText", HUD.Type.TotalDistance, gameplay);
        Hud(gameplay.numbersPanel, "TimeText", HUD.Type.ElapsedTime, gameplay);
        gameplay.gaugePanel = Panel(canvas, "GaugePanel");
        var gauge = Ui<Gauge>(gameplay.gaugePanel, "Gauge");
        gauge.gameplay = gameplay;
        gauge.arrow = Panel(gauge.transform, "Arrow");
        // The RPM gauge passes Image as its graphic, so this HUD drives an image where the others
        // drive text.
        Hud(gameplay.gaugePanel, "RPMGauge", HUD.Type.RPMGauge, gameplay, typeof(Image));
        gameplay.mapPanel = Panel(canvas, "MapPanel");
        gameplay.map = Ui<Map>(gameplay.mapPanel, "Map");
        gameplay.map.content = Panel(gameplay.map.transform, "MapContent");
        // The marker templates stay inactive under the canvas, so Host.Screen, which lists only
        // objects active in the hierarchy, never shows them.
        gameplay.playerCarMarker = Template(canvas, "PlayerCarMarker");
        gameplay.driverCarMarker = Template(canvas, "DriverCarMarker");
        gameplay.thiefCarMarker = Template(canvas, "ThiefCarMarker");
        gameplay.policeCarMarker = Template(canvas, "PoliceCarMarker");
        gameplay.challengeRaceMarker = Template(canvas, "ChallengeRaceMarker");
        gameplay.radar = Ui<Radar>(canvas, "Radar");
        // The radar keeps only the template's Image, not its RectTransform.
        gameplay.radar.markerTemplate = Template(gameplay.radar.transform, "RadarMarker").GetComponent<Image>();
        gameplay.creditsText = Ui<Text>(canvas, "CreditsText");
        gameplay.creditsInfoText = Ui<Text>(canvas, "CreditsInfoText");
        gameplay.levelPanel = Panel(canvas, "LevelPanel");
        gameplay.levelText = Ui<Text>(gameplay.levelPanel, "LevelText");
        gameplay.levelUp = Ui<Image>(gameplay.levelPanel, "LevelUp");
        gameplay.levelDown = Ui<Image>(gameplay.levelPanel, "LevelDown");
        gameplay.thiefCountsPanel = Panel(canvas, "ThiefCountsPanel");
        gameplay.thiefCountsText = Ui<Text>(gameplay.thiefCountsPanel, "ThiefCountsText");
        gameplay.policeCountsPanel = Panel(canvas, "PoliceCountsPanel");
        gameplay.policeCountsText = Ui<Text>(gameplay.policeCountsPanel, "PoliceCountsText");
        gameplay.allowedMaxSpeedPanel = Panel(canvas, "AllowedMaxSpeedPanel");
        gameplay.thiefStaminiaBar = Ui<StaminiaBar>(canvas, "StaminaBar");
        gameplay.thiefStaminiaBar.bar = Ui<Image>(gameplay.thiefStaminiaBar.transform, "Bar");
        // The button has a RectTransform because Panel always puts one first, so this GetComponent
        // cannot come back null.
        gameplay.policeSirenButton = GameButton(canvas, "PoliceSirenButton", gameplay.TogglePoliceSiren).GetComponent<RectTransform>();
        // GameChallenge finds this button by the name "PauseButton" as a direct child of
        // levelPanel's parent, which is this canvas; renaming or moving it breaks that lookup.
        GameButton(canvas, "PauseButton", manager.Pause);

        // Mode panels and splash screens; Gameplay removes those its mode does not use.
        gameplay.catchingPanel = Ui<Fade>(canvas, "CatchingPanel");
        // The catching and escaping panels call back into Gameplay only once their fade-in has
        // finished.
        gameplay.catchingPanel.onFinishedFadeIn.AddListener(gameplay.CatchingPanel_OnFadeInFinish);
        gameplay.escapingPanel = Ui<Fade>(canvas, "EscapingPanel");
        gameplay.escapingPanel.onFinishedFadeIn.AddListener(gameplay.EscapingPanel_OnFadeInFinish);
        gameplay.thiefCatchedSplashScreen = Ui<AlphaTransition>(canvas, "ThiefCatchedSplashScreen");
        gameplay.thiefEscapedSplashScreen = Ui<AlphaTransition>(canvas, "ThiefEscapedSplashScreen");
        gameplay.carTestEndSplashScreen = Ui<AlphaTransition>(canvas, "CarTestEndSplashScreen");
        gameplay.onLeftRoomSplashScreen = Ui<AlphaTransition>(canvas, "OnLeftRoomSplashScreen");
        GameButton(gameplay.onLeftRoomSplashScreen.transform, "TryAgainButton", gameplay.OnLeftRoomSplashScreen_TryAgain);
        // Host.Fill gives every still-null public field of the loading panel a child object, an
        // empty array or "", so the panel has no null references left.
        gameplay.connectionLoadingPanel = Host.Fill(Ui<ConnectionLoadingPanel>(canvas, "ConnectionLoadingPanel"));
        GameButton(gameplay.connectionLoadingPanel.transform, "CancelConnectionButton", manager.CancelConnection);

        // Challenges: the manager, its panel, the race HUD and the loading panel; the races come
        // from the challenge part.
        var challenges = new GameObject("ChallengeManager").AddComponent<ChallengeManager>();
        gameplay.challengeManager = challenges;
        challenges.challengeRaceMarkerPrefab = gameplay.challengeRaceMarker;
        challenges.panel = Ui<ChallengePanel>(canvas, "ChallengePanel");
        challenges.panel.gameObject.AddComponent<Fade>();
        challenges.panel.creditsButton = GameButton(challenges.panel.transform, "ChallengeCreditsButton", challenges.panel.CreditsButton_OnClick);
        challenges.panel.practiceButton = GameButton(challenges.panel.transform, "ChallengePracticeButton", challenges.panel.PracticeButton_OnClick);
        // Fill runs after creditsButton and practiceButton are set, so it leaves those alone and
        // only creates what is still null. The listener line then relies on rewardedVideoButton
        // being set by that point.
        Host.Fill(challenges.panel).rewardedVideoButton.onRewardedVideoEvent.AddListener(challenges.panel.OnRewardedVideoButtonEvent);
        // The same ChallengeLoadingPanel is shared by Gameplay and the ChallengeManager.
        gameplay.challengeLoadingPanel = challenges.loadingPanel = Ui<ChallengeLoadingPanel>(canvas, "ChallengeLoadingPanel");
        challenges.loadingPanel.fade = challenges.loadingPanel.gameObject.AddComponent<Fade>();
        challenges.loadingPanel.progressBarImage = Ui<Image>(challenges.loadingPanel.transform, "ProgressBar");
        // The race HUD is filled first and hidden next, so its children exist before the game
        // shows it.
        gameplay.raceHUD = Host.Fill(Ui<RaceHUD>(canvas, "RaceHUD"));
        gameplay.raceHUD.gameObject.SetActive(false);
        // The challenge panel is hidden only after all its buttons are built; until something
        // activates it, Press cannot reach them and Screen does not list them.
        challenges.panel.gameObject.SetActive(false);

        // Pause menu: the aids with their values and defaults, the switches, resume and exit.
        manager.pausePanel = Panel(canvas, "PausePanel").gameObject;
        Transform pause = manager.pausePanel.transform;
        // Aid adds the slider, its value text and a "Restore…Button" under the pause panel; the
        // out parameter stores the text straight into the manager's field.
        manager.tractionControlSlider = Aid(pause, "TractionControl", out manager.tractionControlValueText, manager.TractionControl, manager.RestoreDefaultTractionControl);
        manager.brakeAssistSlider = Aid(pause, "BrakeAssist", out manager.brakeAssistValueText, manager.BrakeAssist, manager.RestoreDefaultBrakeAssist);
        manager.steeringLimitSlider = Aid(pause, "SteeringLimit", out manager.steeringLimitValueText, manager.SteeringLimit, manager.RestoreDefaultSteeringLimit);
        manager.steeringAssistSlider = Aid(pause, "SteeringAssist", out manager.steeringAssistValueText, manager.SteeringAssist, manager.RestoreDefaultSteeringAssist);
        GameButton(pause, "MapButton", manager.SwitchMapPanel);
        GameButton(pause, "GaugeButton", manager.SwitchGaugePanel);
        // When the saved unit is 1, MPHToggle starts on; any other value starts KmhToggle on.
        Switches(pause, "KmhToggle", gameplay.KmhUnitToggle, "MPHToggle", gameplay.MPHUnitToggle, PlayerPrefsObject.unit() == 1);
        // The lambdas act only when on is true, because a group that turns one toggle off also
        // reports false to the other's listener.
        Switches(pause, "TouchToggle", on => { if (on) gameplay.SetSteeringMode(0); }, "TiltToggle", on => { if (on) gameplay.SetSteeringMode(1); },
            PlayerPrefsObject.steeringMode() == VehicleETCInput.SteeringMode.Tilt);
        GameButton(pause, "ResumeButton", manager.Resume);
        GameButton(pause, "ExitButton", manager.Exit);
        manager.mipmapsAtlasTexture = new Texture2D { name = "atlas" };
        manager.noMipmapsAtlasTexture = new Texture2D { name = "atlas_nomipmaps" };
        manager.atlasMaterial = new Material((Shader)null) { mainTexture = manager.mipmapsAtlasTexture };

        // The loading panel goes on the same canvas, with its own child panel set as the object it
        // controls.
        var loading = Ui<LoadingPanel>(canvas, "Loading");
        loading.panel = Panel(loading.transform, "LoadingPanel").gameObject;

        // The mode hooks run last and in this order. Each can add to the canvas and to gameplay's
        // fields, and GameChallenge overwrites the challenge manager's challenges.
        GameThief(gameplay);
        GamePolice(gameplay);
        GameCarTest(gameplay);
        GameChallenge(gameplay);
        GameMultiplayer(gameplay);
    }

    /// <summary>
    /// Builds the ground, four blocks and each mode's city part; it needs a Gameplay already in the
    /// loaded scenes.
    /// </summary>
    static partial void City()
    {
        // The 500 m ground matches the span of the bound walls at ±245 m.
        new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") }.transform.localScale = new Vector3(500, 1, 500);
        // Four blocks between the streets at x, z = 0 and beyond 90 m.
        for (int i = 0; i < 4; i++)
        {
            var building = new GameObject("Building" + i, typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Building") };
            // i = 0..3 gives (60,60), (-60,60), (60,-60), (-60,-60). Each block is 60 m wide, so
            // it spans 30 to 90 m from each axis and leaves a 60 m street around x = 0 and z = 0.
            // Being 20 m high, its centre at y = 10 rests it on the ground.
            building.transform.position = new Vector3(i % 2 == 0 ? 60 : -60, 10, i < 2 ? 60 : -60);
            building.transform.localScale = new Vector3(60, 20, 60);
        }
        // FindObjectOfType returns null if Game has not run, and the city hooks would then get no
        // Gameplay.
        var gameplay = Object.FindObjectOfType<Gameplay>();
        CityThief(gameplay);
        CityPolice(gameplay);
        CityChallenge(gameplay);
    }

    static CollectableGroup Coins(Transform parent, string metal, CollectableGroup.CollectableGroupId id, float z, UnityAction<CollectableGroup, CollectableItem> onPickUp)
    {
        var group = Host.Child(parent, metal + "Coins", typeof(AudioSource), typeof(CollectableGroup)).GetComponent<CollectableGroup>();
        group.collectableGroupId = id;
        // A new event object is made before AddListener, so the listener never lands on a missing
        // event.
        group.onPickUp = new CollectableGroup.CollectableGroupEvent();
        group.onPickUp.AddListener(onPickUp);
        for (int i = 0; i < 5; i++)
        {
            var coin = Host.Child(group.transform, metal + "Coin" + i, typeof(BoxCollider), typeof(CollectableItem));
            // Ids run from 0 to 4 within each group; gold and silver reuse the same ids and differ
            // only by the group id.
            coin.GetComponent<CollectableItem>().id = i;
            // x = -20 + 10·i gives -20, -10, 0, 10, 20 at height 0.5 on the group's row.
            coin.transform.position = new Vector3(-20 + 10 * i, 0.5f, z);
        }
        return group;
    }

    // UI pieces, for this scene and the modes' parts of it.
    public static RectTransform Panel(Transform parent, string name, params Type[] components)
    {
        // RectTransform is always put first, so the cast to RectTransform holds for every piece
        // built here.
        return (RectTransform)Host.Child(parent, name, components.Prepend(typeof(RectTransform)).ToArray()).transform;
    }

    /// <summary>
    /// Returns the component of type T added to the new panel; T must be a concrete Component for
    /// the GameObject constructor to add it.
    /// </summary>
    public static T Ui<T>(Transform parent, string name) where T : Component { return Panel(parent, name, typeof(T)).GetComponent<T>(); }

    public static Button GameButton(Transform parent, string name, UnityAction onClick)
    {
        var button = Ui<Button>(parent, name);
        button.onClick.AddListener(onClick);
        return button;
    }

    public static HUD Hud(Transform parent, string name, HUD.Type type, Gameplay gameplay, Type graphic = null)
    {
        // A null graphic defaults to Text, so only callers that want another graphic, such as the
        // RPM gauge, pass one.
        var hud = Panel(parent, name, graphic ?? typeof(Text), typeof(HUD)).GetComponent<HUD>();
        hud.type = type;
        hud.gameplay = gameplay;
        return hud;
    }

    // A marker template: an inactive image the game clones.
    static RectTransform Template(Transform parent, string name)
    {
        // A template is a panel with an Image, turned off at once so that only its copies appear.
        RectTransform t = Panel(parent, name, typeof(Image));
        t.gameObject.SetActive(false);
        return t;
    }

    static Slider Aid(Transform pause, string name, out Text valueText, UnityAction<float> onChange, UnityAction restore)
    {
        // The names follow one pattern: "<name>Slider", "<name>ValueText" and
        // "Restore<name>Button".
        var slider = Ui<Slider>(pause, name + "Slider");
        slider.onValueChanged.AddListener(onChange);
        valueText = Ui<Text>(pause, name + "ValueText");
        GameButton(pause, "Restore" + name + "Button", restore);
        return slider;
    }

    // Two toggles of one group, starting with the saved one on.
    static void Switches(Transform parent, string a, UnityAction<bool> onA, string b, UnityAction<bool> onB, bool secondOn)
    {
        // The ToggleGroup sits on its own sibling object named after the first toggle.
        Toggle first = Ui<Toggle>(parent, a), second = Ui<Toggle>(parent, b);
        first.group = second.group = Ui<ToggleGroup>(parent, a + "Group");
        (secondOn ? second : first).isOn = true;
        // The listeners are added only after the saved toggle is switched on, so building the pair
        // never calls onA or onB.
        first.onValueChanged.AddListener(onA);
        second.onValueChanged.AddListener(onB);
    }
}
