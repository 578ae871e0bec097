// The game scene in Challenge mode away from the challenges (issue 4): driving, metrics and
// credits, coins, HUD and the pause menu.
using System;
using System.IO;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Game-scene tests, each starting a fresh host, loading Challenge mode and acting through Host.Do
/// commands and the Gameplay object.
/// </summary>
public class GameTests
{
    /// <summary>
    /// A new temp directory per test keeps saved prefs apart between tests.
    /// </summary>
    static string NewPath() { return Directory.CreateTempSubdirectory("game").FullName; }

    // From the start with the car the garage stored as selected, then prefs set before the scene loads.
    static Gameplay Play(string path = null, Action prefs = null)
    {
        // The selected car and any extra prefs are written after Start and before "play", so the
        // scene reads them when it loads.
        Host.Start(path ?? NewPath());
        PlayerPrefsObject.selectedCar("Hatchback");
        prefs?.Invoke();
        // An empty reply means the command was carried out.
        Assert.Equal("", Host.Do("play Challenge"));
        // One second lets loading finish before the test reads the scene.
        Assert.Equal("", Host.Do("run 1"));
        return Object.FindObjectOfType<Gameplay>();
    }

    static GameObject Find(string name) { return GameObject.Find(name); }
    static string Text(string name) { return Object.FindObjectsOfType<Text>().First(t => t.name == name).text; }
    /// <summary>
    /// Formats credits the way the HUD shows them, digits grouped under the game's culture.
    /// </summary>
    static string N0(int credits) { return credits.ToString("N0", LocalizationHelper.cultureInfo); }

    // The standing car picks up a coin brought onto it (so no distance adds credits).
    static void Pick(Gameplay gameplay, string coin)
    {
        // Moving the coin onto the standing car and stepping twice registers the pickup with no
        // driven distance.
        Find(coin).transform.position = gameplay.playerCar.transform.position;
        Host.Do("step 2");
    }

    /// <summary>
    /// Cars are placed 0.4 above the given x and z.
    /// </summary>
    static void Put(Car car, float x, float z, float yaw = 0) { car.ResetCar(new Vector3(x, .4f, z), Quaternion.Euler(0, yaw, 0)); }

    // Two moves off the 100 m grid: after them the next 100 m threshold is set and lies less than 100 m ahead.
    static void Seed(Car car)
    {
        // The x of 0.5 and the fractional z keep positions off round numbers; the two resets one
        // metre apart set up the threshold the existing note describes.
        Put(car, .5f, -150.3f);
        Host.Do("step");
        Put(car, .5f, -149.3f);
        Host.Do("step");
    }

    /// <summary>
    /// The loading panel exists right after "play" and is gone after one second, by which time the
    /// city scene is active.
    /// </summary>
    [Fact]
    public void Drive_SpawnsTheSelectedCarBindsItAndMovesItWithTheInput()
    {
        Host.Start(NewPath());
        PlayerPrefsObject.selectedCar("Hatchback");
        Host.Do("play Challenge");
        Assert.NotNull(Find("LoadingPanel"));
        Assert.Equal("", Host.Do("run 1"));
        Assert.Null(Find("LoadingPanel"));
        Assert.Contains("scene " + AppConst.citySceneName, Host.Do("screen"));

        var gameplay = Object.FindObjectOfType<Gameplay>();
        Car car = gameplay.playerCar;
        Assert.Equal("PlayerCar_Hatchback", car.name);
        // The car must stand 0.4 above one of the spawn points and face within 0.1 degree of its
        // rotation.
        Assert.Contains(gameplay.spawnPoints, p => Vector3.Distance(p.position, car.transform.position - Vector3.up * .4f) < .01f && Quaternion.Angle(p.rotation, car.transform.rotation) < .1f);
        Assert.Same(car.controller, gameplay.input.target);
        var camera = Object.FindObjectOfType<VehicleCameraController>();
        Assert.Same(car.transform, camera.target);
        Assert.Same(camera.transform, Camera.main.transform);

        // Holding RearView swaps the camera's target to the rear-view point, and releasing it
        // returns the target to the car.
        Engine.SetButton("RearView", true);
        Engine.Step();
        Assert.Same(car.rearViewCameraPoint, camera.target);
        Engine.SetButton("RearView", false);
        Engine.Step();
        Assert.Same(car.transform, camera.target);

        Vector3 start = car.transform.position, forward = car.transform.forward;
        Host.Do("hold Vertical 1");
        Host.Do("run 3");
        // Three seconds of full throttle must carry the car more than 10 m along its starting
        // forward.
        Assert.True(Vector3.Dot(car.transform.position - start, forward) > 10f);
        Host.Do("hold Horizontal 1");
        Host.Do("run 1");
        Assert.True(Vector3.Angle(forward, car.transform.forward) > 10f);
    }

    [Fact]
    public void Metrics_DistanceTimeAndCreditsAddUpAndPauseSavesThem()
    {
        string path = NewPath();
        var gameplay = Play(path, () => PlayerPrefsObject.totalDistance(9860f));
        Car car = gameplay.playerCar;
        Vector3 start = car.transform.position;
        float time = gameplay.elapsedTime;
        Host.Do("hold Vertical 1");
        Host.Do("run 11");

        // Straight ahead from 9,860 m: each 100 m pays silently, 10 km pays with its info text.
        Assert.Equal(9860f + Vector3.Distance(start, car.transform.position), gameplay.totalDistance, 0.1f);
        Assert.Equal(time + 11f, gameplay.elapsedTime, 0.05f);
        // Counts 100 m marks passed from 9,900 on: a total of 10,150 gives 101 − 98 = 3 (9,900,
        // 10,000 and 10,100).
        int hundreds = (int)(gameplay.totalDistance / 100) - 98;
        // Each 100 m pays a hundredth of the 10 km bonus, and the 10,000 mark also pays the full
        // bonus.
        int shown = GameSettings.startingCredits + GameSettings.creditsByEach10Km + hundreds * (GameSettings.creditsByEach10Km / 100);
        Assert.Equal(N0(shown), gameplay.creditsText.text);
        Assert.Equal(string.Format("10km, {0}", GameSettings.creditsByEach10Km), gameplay.creditsInfoText.text);
        Assert.NotNull(Find("CreditsInfoText"));

        // Pausing writes credits, distance and elapsed time to prefs.
        Host.Do("pause");
        Assert.Equal(shown, PlayerPrefsObject.credits());
        Assert.Equal(gameplay.totalDistance, PlayerPrefsObject.totalDistance());
        Assert.Equal(gameplay.elapsedTime, PlayerPrefsObject.elapsedTime());
        Host.Do("resume");

        // Past the bounds the car is stopped and put back at the origin; settled, it picks up a coin in its way.
        Put(car, 0, 243);
        car.controller.cachedRigidbody.velocity = Vector3.forward * 10f;
        Host.Do("release Vertical");
        Host.Do("step 2");
        Assert.Equal(Vector3.zero, VectorHelper.YZero(car.transform.position));
        Assert.Equal(0f, car.speed);
        Host.Do("run 1");
        // After a second of settling it rests at height 0.4.
        Assert.Equal(.4f, car.transform.position.y, 3);
        // A coin 10 m ahead is picked up by three seconds of driving.
        Find("GoldCoin2").transform.position = new Vector3(0, .5f, 10);
        Host.Do("hold Vertical 1");
        Host.Do("run 3");
        Assert.Null(Find("GoldCoin2"));
    }

    [Fact]
    public void AModeWithNoCarSelectedGoesToTheMenuAndKeepsTheStoredCredits()
    {
        Host.Start(NewPath());
        // Thief mode with no car selected sends the player back to the menu with credits
        // untouched.
        Assert.Equal("", Host.Do("play Thief"));
        Assert.Equal("", Host.Do("step 5"));
        Assert.StartsWith("scene " + MenuScene.sceneName + "\n", Host.Do("screen").Replace("\r", ""));
        Assert.Equal(GameSettings.startingCredits, PlayerPrefsObject.credits());
    }

    [Fact]
    public void WhatIsEarnedAfterAPauseIsSavedOnLeaving()
    {
        var gameplay = Play();
        Host.Do("pause");
        Host.Do("resume");
        // The coin taken after a pause and resume must still be saved when leaving through the
        // pause menu.
        Pick(gameplay, "GoldCoin2");
        Host.Do("press PauseButton");
        Host.Do("press ExitButton");
        Host.Do("step 5");
        Assert.Equal(GameSettings.startingCredits + GameSettings.creditsByCollectableItemGold, PlayerPrefsObject.credits());
    }

    [Fact]
    public void Hud_ShowsSpeedGearRpmDistanceTimeAndTheMapFollowsTheCar()
    {
        var gameplay = Play();
        Car car = gameplay.playerCar;
        // At idle the gauge's arrow has turned from its rest (210 - 45) to the idle RPM's angle.
        float angle = Mathf.Lerp(210, -30, car.engineRPM / car.maxEngineRPM) - 45;
        Assert.True(Quaternion.Angle(Find("Arrow").transform.rotation, Quaternion.Euler(0, 0, angle)) < 1f);

        Host.Do("hold Vertical 1");
        Host.Do("run 6");
        // The speed text is speed × 3.6 with no decimals, and the gear must be above 1 after six
        // seconds of throttle.
        Assert.Equal(string.Format("{0:0}", car.speed * 3.6f), Text("SpeedText"));
        Assert.True(car.currentGear > 1);
        Assert.Equal(car.currentGear.ToString(), Text("GearText"));
        Assert.Equal(string.Format("{0:0}", car.engineRPM), Text("RPMText"));
        Assert.Equal(car.engineRPM / car.maxEngineRPM, Find("RPMGauge").GetComponent<Image>().fillAmount, 3);
        Assert.Equal(string.Format("{0:0.0} km", gameplay.totalDistance / 1000), Text("DistanceText"));
        Assert.Equal("00:00:06", Text("TimeText"));
        Assert.Equal("km/h", Text("SpeedUnitText"));

        RectTransform marker = car.mapMarker.marker;
        var map = gameplay.map;
        // The marker sits at the car's x and z times map.scale, and the map content is shifted by
        // the opposite offset.
        Assert.Equal(new Vector2(car.transform.position.x, car.transform.position.z) * map.scale, marker.anchoredPosition);
        Assert.Equal(-marker.anchoredPosition, map.content.anchoredPosition);

        // Eight seconds of reverse input give a negative speed below −1 and show gear "R".
        Host.Do("hold Vertical -1");
        Host.Do("run 8");
        Assert.True(car.controller.speed < -1f);
        Assert.Equal("R", Text("GearText"));
    }

    [Fact]
    public void PauseMenu_AppliesGraphicsAidsSwitchesAndExits()
    {
        // Fog is turned off in RenderSettings before loading, so seeing it on afterwards proves
        // the prefs were applied.
        var gameplay = Play(null, () =>
        {
            RenderSettings.fog = false;
            PlayerPrefsObject.enableFog(true);
            PlayerPrefsObject.enableShadows(false);
            PlayerPrefsObject.enableMipmaps(false);
        });
        var manager = gameplay.gameManager;
        Assert.True(RenderSettings.fog);
        Assert.Equal(LightShadows.None, Object.FindObjectOfType<Light>().shadows);
        Assert.Same(manager.noMipmapsAtlasTexture, manager.atlasMaterial.mainTexture);

        // Pausing freezes time and mutes the listener.
        Assert.Equal("", Host.Do("press PauseButton"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);
        // Aid ratios show as percentages: 1 → "100", 0.5 → "50", the restored brake assist 0.9 →
        // "90".
        Assert.Equal("100", Text("TractionControlValueText"));
        Assert.Equal("", Host.Do("set TractionControlSlider 0.5"));
        Assert.Equal(.5f, PlayerPrefsObject.tractionControl());
        Assert.Equal("50", Text("TractionControlValueText"));
        Assert.Equal("", Host.Do("press RestoreBrakeAssistButton"));
        Assert.Equal(.9f, PlayerPrefsObject.brakeAssist());
        Assert.Equal(.9f, manager.brakeAssistSlider.value);
        Assert.Equal("90", Text("BrakeAssistValueText"));

        // Each HUD button flips its pref and removes or restores its panel; pressing Gauge twice
        // brings the panel back.
        Assert.Equal("", Host.Do("press MapButton"));
        Assert.False(PlayerPrefsObject.enableMap());
        Assert.Null(Find("MapPanel"));
        Assert.Equal("", Host.Do("press GaugeButton"));
        Assert.False(PlayerPrefsObject.enableGauge());
        Assert.Null(Find("GaugePanel"));
        Assert.Equal("", Host.Do("press GaugeButton"));
        Assert.NotNull(Find("GaugePanel"));

        Assert.Equal("", Host.Do("press MPHToggle"));
        Assert.Equal(1, PlayerPrefsObject.unit());
        Assert.Equal("mph", Text("SpeedUnitText"));
        Assert.Equal("", Host.Do("press TiltToggle"));
        Assert.Equal(VehicleETCInput.SteeringMode.Tilt, gameplay.input.steeringMode);
        Assert.Equal(VehicleETCInput.SteeringMode.Tilt, PlayerPrefsObject.steeringMode());

        // Resuming restores the time scale and the saved volume, and hands the aid ratios set in
        // the menu to the car's controller.
        Assert.Equal("", Host.Do("press ResumeButton"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(PlayerPrefsObject.volume(), AudioListener.volume);
        Assert.Null(Find("PausePanel"));
        Assert.Equal(.5f, gameplay.playerCar.controller.tractionControlRatio);
        Assert.Equal(.9f, gameplay.playerCar.controller.brakeAssistRatio);

        Host.Do("press PauseButton");
        Assert.Equal("", Host.Do("press ExitButton"));
        Assert.StartsWith("scene " + MenuScene.sceneName + "\n", Host.Do("screen").Replace("\r", ""));
    }

    /// <summary>
    /// The jump from z −149.3 to 170.7 passes several 100 m marks in one step, yet credits rise by
    /// only one share and no info text appears.
    /// </summary>
    [Fact]
    public void HundredMetreThresholdsCrossedInOneFramePayOnce()
    {
        var gameplay = Play();
        Car car = gameplay.playerCar;
        Seed(car);
        Put(car, .5f, 170.7f);
        Host.Do("step");
        Assert.Equal(N0(GameSettings.startingCredits + GameSettings.creditsByEach10Km / 100), gameplay.creditsText.text);
        Assert.Null(Find("CreditsInfoText"));
    }

    /// <summary>
    /// After one 100 m share, a loss of 100 drops the shown total to the saved starting balance and
    /// no lower, and pausing saves that balance.
    /// </summary>
    [Fact]
    public void SessionLossesNeverTakeTheShownTotalBelowTheSavedBalance()
    {
        var gameplay = Play();
        Car car = gameplay.playerCar;
        Seed(car);
        Put(car, .5f, 50f);
        Host.Do("step");
        Assert.Equal(N0(GameSettings.startingCredits + GameSettings.creditsByEach10Km / 100), gameplay.creditsText.text);
        gameplay.SetCredits(-100, "-100", gameplay.creditsNegativeColor);
        Assert.Equal(N0(GameSettings.startingCredits), gameplay.creditsText.text);
        Host.Do("pause");
        Assert.Equal(GameSettings.startingCredits, PlayerPrefsObject.credits());
    }

    [Fact]
    public void CoinsTakenAreGoneOnTheNextLoadAndAFinishedGroupIsRemoved()
    {
        string path = NewPath();
        var gameplay = Play(path);
        foreach (string coin in new[] { "GoldCoin0", "GoldCoin1", "GoldCoin2", "GoldCoin3", "GoldCoin4", "SilverCoin0" })
            Pick(gameplay, coin);
        // Five gold coins and one silver coin added to the starting credits.
        int credits = GameSettings.startingCredits + 5 * GameSettings.creditsByCollectableItemGold + GameSettings.creditsByCollectableItemSilver;
        Assert.Equal(N0(credits), gameplay.creditsText.text);
        Assert.Equal("", Host.Do("menu"));
        Assert.Equal(credits, PlayerPrefsObject.credits());

        Assert.Equal("", Host.Do("play Challenge"));
        // With all gold coins taken, the gold group is removed on the next load; the four untaken
        // silver coins remain.
        Assert.Null(Find("GoldCoins"));
        Assert.Equal(new[] { "SilverCoin1", "SilverCoin2", "SilverCoin3", "SilverCoin4" }, Object.FindObjectsOfType<CollectableItem>().Select(c => c.name).OrderBy(n => n));
    }

    [Fact]
    public void CreditsInfoTextGivesWayAfterFiveSeconds()
    {
        var gameplay = Play();
        Pick(gameplay, "GoldCoin2");
        // The info text is the capitalised term followed by " +" and the gold reward, and it
        // replaces CreditsText while shown.
        string info = LocalizationHelper.GetTermTranslation("GOLD_COIN", I2.Loc.Localize.TermModification.ToUpperFirst) + " +" + GameSettings.creditsByCollectableItemGold;
        Assert.Equal(info, Find("CreditsInfoText").GetComponent<Text>().text);
        Assert.Null(Find("CreditsText"));
        // Still shown at 4.9 s and gone at 5.1 s, when CreditsText returns.
        Host.Do("run 4.9");
        Assert.NotNull(Find("CreditsInfoText"));
        Host.Do("run 0.2");
        Assert.Null(Find("CreditsInfoText"));
        Assert.NotNull(Find("CreditsText"));
    }

    [Fact]
    public void AnAidStoredAtZeroIsSwitchedOff()
    {
        // A stored traction control of 0 switches the aid off with ratio 0, while a non-zero
        // steering assist stays on at its ratio.
        var gameplay = Play(null, () =>
        {
            PlayerPrefsObject.tractionControl(0f);
            PlayerPrefsObject.steeringAssist(.3f);
        });
        VehicleController controller = gameplay.playerCar.controller;
        Assert.False(controller.tractionControl);
        Assert.Equal(0f, controller.tractionControlRatio);
        Assert.True(controller.steeringAssist);
        Assert.Equal(.3f, controller.steeringAssistRatio);
    }
}
