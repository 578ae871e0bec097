// Police mode (issue 6): the job from the start, then the stamina, sight and outcome rules.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PoliceTests
{
    Gameplay gameplay;
    Car player { get { return gameplay.playerCar; } }
    int Credits() { return int.Parse(gameplay.creditsText.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture); }
    Car Thief() { return Object.FindObjectsOfType<Car>().Single(c => c != player); }

    // From a fresh start: the garage in police mode picks the first police car and plays.
    void Play()
    {
        Host.Start(Directory.CreateTempSubdirectory("police").FullName);
        Assert.Equal("", Host.Do("garage Police Police"));
        Assert.Equal("", Host.Do("press PlayButton"));
        Host.Settle();
        gameplay = Object.FindObjectOfType<Gameplay>();
    }

    // The thief stopped where it is put, its AI off, so the rules see fixed places.
    Car Park(Vector3 position)
    {
        Car thief = Thief();
        thief.thiefAI.enabled = false;
        thief.ResetCar(position, Quaternion.identity);
        return thief;
    }

    // The player's car 3 m behind the thief, its box overlapping the thief's.
    void Touch(Car thief)
    {
        player.ResetCar(thief.transform.position - thief.transform.forward * 3f, thief.transform.rotation);
        Host.Do("step 1");
    }

    void Away(Vector3 position)
    {
        player.ResetCar(position, Quaternion.identity);
        Host.Do("step 1");
    }

    [Fact]
    public void Job_ThiefFoundHitCaughtPaidAndReplaced()
    {
        Play();
        Car thief = Thief();
        Assert.Equal("PoliceHatchback", player.gameSetting.name);
        Assert.False(thief.isPoliceCar);
        Assert.Equal(Car.CarClass.C, thief.carClass);
        Assert.Equal(VehicleThiefAI.State.FindPolice, thief.thiefAI.thiefState);
        var spline = gameplay.mainSpline;
        spline.GetNearestPointTF(spline.transform.InverseTransformPoint(thief.transform.position), out Vector3 nearest);
        Assert.InRange(Vector3.Distance(VectorHelper.YZero(spline.transform.TransformPoint(nearest)), VectorHelper.YZero(thief.transform.position)), 0f, 1f);
        Assert.True(thief.mapMarker.marker.gameObject.activeInHierarchy);
        Assert.Equal("ThiefCarMarker(Clone)", thief.mapMarker.marker.name);
        Assert.False(gameplay.radar.gameObject.activeSelf);
        Assert.False(gameplay.thiefStaminiaBar.gameObject.activeSelf);
        Assert.Equal("3", gameplay.levelText.text);

        // The siren button toggles the player's siren and lights.
        Host.Do("press PoliceSirenButton");
        Assert.True(player.policeSiren.isPlaying);
        Assert.True(player.policeLights.All(l => l.activeSelf));
        Host.Do("press PoliceSirenButton");
        Assert.False(player.policeSiren.isPlaying);

        // First contact: escaping with full stamina, the bar and the radar shown.
        Host.Do("run 1");
        Touch(thief);
        Assert.Equal(VehicleThiefAI.State.Escaping, thief.thiefAI.thiefState);
        Assert.InRange(thief.health.currentNormalizedHealth, .99f, 1f);
        Assert.True(gameplay.thiefStaminiaBar.gameObject.activeSelf);
        Assert.True(gameplay.radar.gameObject.activeSelf);

        // The thief runs on ahead of the player's camera: the radar marker sits at the top.
        player.ResetCar(thief.transform.position - thief.transform.forward * 20f, thief.transform.rotation);
        gameplay.cameraController.ResetCamera();
        Host.Do("step 2");
        var marker = gameplay.radar.GetComponentsInChildren<UnityEngine.UI.Image>().Single(i => i.name == "RadarMarker(Clone)").rectTransform;
        Assert.InRange(marker.anchoredPosition.x, -10f, 10f);
        Assert.True(marker.anchoredPosition.y > 0f);

        // Kept in contact until its stamina runs out: the caught splash, then pay, counts, level and a new thief.
        for (int i = 0; i < 400 && !gameplay.thiefCatchedSplashScreen.gameObject.activeSelf; i++) Touch(thief);
        Assert.Equal(0f, thief.health.currentNormalizedHealth);
        Assert.Contains("text Canvas/ThiefCatchedSplashScreen/ThiefCatchedText: Thief caught!", Host.Do("screen"));
        int credits = Credits();
        Host.Do("run 3.3");
        Assert.Equal("2000 (+0)", gameplay.creditsInfoText.text);
        Assert.Equal(credits + 2000, Credits());
        Assert.Equal("1/1(100%)", gameplay.policeCountsText.text);
        Assert.Equal("4", gameplay.levelText.text);
        Assert.True(gameplay.levelUp.gameObject.activeSelf);
        Car next = Thief();
        Assert.NotSame(thief, next);
        Assert.Equal(VehicleThiefAI.State.FindPolice, next.thiefAI.thiefState);
        Assert.False(gameplay.radar.gameObject.activeSelf);
        Assert.False(gameplay.thiefStaminiaBar.gameObject.activeSelf);
        Host.Do("run 1.1");
        Assert.False(gameplay.thiefCatchedSplashScreen.gameObject.activeSelf);

        // A removed radar marker goes.
        Touch(next);
        gameplay.radar.RemoveMarker(next.transform);
        Host.Do("step 1");
        Assert.DoesNotContain(gameplay.radar.gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true), i => i.name == "RadarMarker(Clone)");
    }

    [Fact]
    public void Stamina_HitCostsByImpactSpeed_ContactDrainsPerSecond()
    {
        Play();
        Time.fixedDeltaTime = Engine.deltaTime; // one physics step a frame
        Car thief = Park(new Vector3(-120, .4f, 0));
        Touch(thief);
        Assert.Equal(VehicleThiefAI.State.Escaping, thief.thiefAI.thiefState);
        Assert.Equal(1f, thief.health.currentNormalizedHealth);

        // A hit at 20 m/s costs 20 x 0.0085.
        Away(new Vector3(-120, .4f, -20));
        player.ResetCar(new Vector3(-120, .4f, -3.5f), Quaternion.identity);
        player.controller.cachedRigidbody.velocity = Vector3.forward * 20f;
        Host.Do("step 1");
        Assert.Equal(.83f, thief.health.currentNormalizedHealth, 3);
        Assert.Equal(.83f, gameplay.thiefStaminiaBar.value, 3);

        // Each second of contact drains 0.15.
        player.ResetCar(player.transform.position, Quaternion.identity);
        Host.Do("run 1");
        Assert.Equal(.68f, thief.health.currentNormalizedHealth, 3);
        Assert.Equal(.68f, gameplay.thiefStaminiaBar.value, 3);
    }

    [Fact]
    public void Sight_ClearLineKeepsChase_LostBehindBuildingForEscapeTime()
    {
        Play();
        Car thief = Park(new Vector3(120, .4f, 0));
        Touch(thief);

        // 100 m away down the same road, in clear sight: no escape however long.
        Away(new Vector3(120, .4f, -100));
        Host.Do("run 7");
        Assert.False(gameplay.thiefEscapedSplashScreen.gameObject.activeSelf);
        Assert.Equal(0f, gameplay.RemainingToEscape());

        // Behind the block at (60, -60): the escape timer runs and the thief escapes after 5 s.
        Away(new Vector3(0, .4f, -120));
        Host.Do("run 4.5");
        Assert.False(gameplay.thiefEscapedSplashScreen.gameObject.activeSelf);
        Host.Do("run 1");
        Assert.True(gameplay.thiefEscapedSplashScreen.gameObject.activeSelf);
        Assert.Contains("text Canvas/ThiefEscapedSplashScreen/ThiefEscapedText: The thief escaped", Host.Do("screen"));
    }

    [Fact]
    public void Escape_ThiefFleesRoundACornerFromAPoliceCarOffToOneSide()
    {
        Play();
        Car thief = Park(new Vector3(-120, .4f, -100));
        Touch(thief);
        thief.thiefAI.enabled = true;
        // The police car stands off to one side of the corner at (-120, -120): the thief keeps fleeing along its road and is lost.
        Away(new Vector3(121, .4f, -88));
        Host.Do("run 10");
        Assert.Equal("0/1(0%)", gameplay.policeCountsText.text);
    }

    [Fact]
    public void Outcomes_CatchPaysLevelBonusAndLevelsUp_EscapeTakesLoseCreditsAndLevelsDown()
    {
        Play();
        // A class B police car: the bonus is creditsByCatching x level x |B - 3|.
        PlayerPrefsObject.selectedCar("PoliceSedan");
        PlayerPrefsObject.selectedPoliceCar("PoliceSedan");
        Assert.Equal("", Host.Do("play Police"));
        gameplay = Object.FindObjectOfType<Gameplay>();
        Assert.Equal(Car.CarClass.B, player.carClass);

        Car thief = Park(new Vector3(-120, .4f, 0));
        for (int i = 0; i < 400 && !gameplay.thiefCatchedSplashScreen.gameObject.activeSelf; i++) Touch(thief);
        int credits = Credits();
        Host.Do("run 3.3");
        Assert.Equal("2300 (+300)", gameplay.creditsInfoText.text);
        Assert.Equal(credits + 2300, Credits());
        Assert.Equal("1/1(100%)", gameplay.policeCountsText.text);
        Assert.Equal("4", gameplay.levelText.text);
        Assert.True(gameplay.levelUp.gameObject.activeSelf);

        // The next thief (level 0.20) escapes: 200 + 2000 x 0.20 x 1 taken, one level down.
        thief = Park(new Vector3(120, .4f, 0));
        Touch(thief);
        Away(new Vector3(0, .4f, -120));
        credits = Credits();
        Host.Do("run 9");
        Assert.Equal("600 (-400)", gameplay.creditsInfoText.text);
        Assert.Equal(credits - 600, Credits());
        Assert.Equal("1/2(50%)", gameplay.policeCountsText.text);
        Assert.Equal("3", gameplay.levelText.text);
        Assert.True(gameplay.levelDown.gameObject.activeSelf);
        Assert.NotSame(thief, Thief());

        // Leaving saves them.
        Host.Do("menu");
        Assert.Equal(credits - 600, PlayerPrefsObject.credits());
        Assert.Equal(1, PlayerPrefsObject.police_mode_won_count());
        Assert.Equal(2, PlayerPrefsObject.police_mode_chase_count());
    }
}
