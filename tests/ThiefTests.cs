// Thief mode (issue 5): police patrol, speeding seen by the police, chases, escapes and catches.
// The player drives the class B Sedan (bonus |2 - 3| = 1); the police level starts at 0.25 (shown 5).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ThiefTests
{
    const Gameplay.ThiefModeState Free = Gameplay.ThiefModeState.Free, Chase = Gameplay.ThiefModeState.Chase;

    static Gameplay Play()
    {
        Assert.Equal("", Host.Do("play Thief"));
        Assert.Equal("", Host.Do("run 1"));
        return Object.FindObjectOfType<Gameplay>();
    }

    static Gameplay Start()
    {
        Host.Start(Directory.CreateTempSubdirectory("thief").FullName);
        PlayerPrefsObject.selectedCar("Sedan");
        PlayerPrefsObject.selectedCivilCar("Sedan");
        return Play();
    }

    static Car[] Police()
    {
        return Object.FindObjectsOfType<Car>().Where(c => c.name.StartsWith("AI_")).OrderBy(c => c.name.Split('#')[1]).ToArray();
    }

    // Stops a police car's AI and puts it at x, z facing yaw (degrees).
    static void Park(Car car, float x, float z, float yaw)
    {
        car.policeAI.enabled = false;
        car.ResetCar(new Vector3(x, .4f, z), Quaternion.Euler(0, yaw, 0));
    }

    // Parks police car 0 at x, z and the others far off, out of sight.
    static Car[] ParkAll(float x, float z, float yaw)
    {
        Car[] police = Police();
        for (int i = 1; i < police.Length; i++) Park(police[i], -200, -200 + 10 * i, 180);
        Park(police[0], x, z, yaw);
        return police;
    }

    static void Drive(Car car, float x, float z, float yaw, float speed)
    {
        car.ResetCar(new Vector3(x, .4f, z), Quaternion.Euler(0, yaw, 0));
        car.controller.cachedRigidbody.velocity = car.transform.forward * speed;
        Engine.SetAxis("Vertical", speed > 0 ? 1 : 0);
    }

    // Holds the player at x, z at this speed for some frames; returns the states the limit text showed.
    static HashSet<bool> Speed(Car player, float x, float z, float speed, int frames)
    {
        var limit = GameObject.Find("MaxSpeedText").GetComponent<Text>();
        var shown = new HashSet<bool>();
        for (int i = 0; i < frames; i++) { Drive(player, x, z, 90, speed); Engine.Step(); shown.Add(limit.enabled); }
        return shown;
    }

    // Police car 0 drives off and back into the player: a new contact.
    static void Contact(Car police, Car player)
    {
        Park(police, player.transform.position.x, player.transform.position.z + 30, 180);
        Host.Do("step 2");
        Park(police, player.transform.position.x, player.transform.position.z + 2, 180);
        Host.Do("step 2");
    }

    static int Credits(Gameplay gameplay) { return int.Parse(gameplay.creditsText.text.Replace(",", "")); }

    // Runs until the chase ends; returns the credits shown just before.
    static int RunToEnd(Gameplay gameplay)
    {
        int credits = Credits(gameplay);
        for (int i = 0; i < 600 && gameplay.thiefModeState == Chase; i++) { credits = Credits(gameplay); Engine.Step(); }
        Assert.Equal(Free, gameplay.thiefModeState);
        return credits;
    }

    [Fact]
    public void Job_PatrolSpeedingChaseEscapeAndCatch()
    {
        Gameplay gameplay = Start();
        Car player = gameplay.playerCar;
        Car[] police = Police();
        Assert.Equal(gameplay.policeCarsNum, police.Length);
        for (int i = 0; i < police.Length; i++)
        {
            Assert.Contains(police[i].carClass, new[] { Car.CarClass.C, Car.CarClass.B });
            Assert.Same(gameplay.patrolCircuits[i % 2], police[i].policeAI.patrolCircuit);
        }
        Assert.Equal("5", gameplay.levelText.text);
        Assert.Equal("0/0(0%)", gameplay.thiefCountsText.text);
        Host.Do("run 3");
        foreach (var p in police)
        {
            Assert.True(p.speed > 5);
            p.policeAI.patrolCircuit.GetNearestPointTF(p.transform.position, out Vector3 nearest);
            Assert.InRange(Vector3.Distance(nearest, p.transform.position), 0, 3);
        }

        // Seen speeding by a police car behind: the grace timer runs (the limit texts blink), then the chase.
        gameplay.minChaseDuration = 1; gameplay.timeToEscape = 2; gameplay.restorePoliceTime = 3;
        ParkAll(0, -100, 0);
        gameplay.barricades[0].activationRatio = 1; gameplay.barricades[1].activationRatio = 0;
        Drive(player, 0, -90, 0, 30);
        var limit = GameObject.Find("MaxSpeedText").GetComponent<Text>();
        var shown = new HashSet<bool>();
        for (int i = 0; i < 45; i++) { Engine.Step(); shown.Add(limit.enabled); }
        Assert.True(gameplay.isInInfregement);
        Assert.Equal(Free, gameplay.thiefModeState);
        Assert.Equal(2, shown.Count);
        Host.Do("run 0.6");
        Assert.Equal(Chase, gameplay.thiefModeState);
        Host.Do("run 0.5");
        Assert.All(police, p => Assert.Equal(VehiclePoliceAI.State.Chase, p.policeAI.policeState));
        Assert.All(police, p => Assert.True(p.policeLights.All(l => l.activeSelf)));
        Assert.Equal(new[] { police[0] }, police.Where(p => p.policeSiren.isPlaying));
        Assert.True(gameplay.barricades[0].isShown && gameplay.barricades[0].transform.GetChild(0).gameObject.activeSelf);
        Assert.True(gameplay.barricades[1].gameObject.activeSelf && !gameplay.barricades[1].isShown);

        // Out of sight after the minimum chase time, for timeToEscape: escaped.
        Drive(player, 200, 200, 0, 0);
        int credits = RunToEnd(gameplay);
        Assert.False(gameplay.restoringAfterChase);
        Assert.InRange(gameplay.currentChaseElapsedTime, 3, 3.5f);
        Assert.Contains("text Canvas/EscapingPanel/EscapingText: You escaped!", Host.Do("screen"));
        Assert.All(police, p => Assert.Equal(VehiclePoliceAI.State.Patrol, p.policeAI.policeState));
        Assert.All(police, p => Assert.True(!p.policeSiren.isPlaying && !p.policeLights.Any(l => l.activeSelf)));
        Host.Do("run 0.5");
        Park(police[0], 200, 202, 180); // a contact before restorePoliceTime starts nothing
        Host.Do("run 2.2");
        Assert.Equal(Free, gameplay.thiefModeState);
        // Escape pays 2000 plus the bonus round(2000 * 0.25) and raises the level from 5 to 6.
        Assert.Equal(credits + 2500, Credits(gameplay));
        Assert.Equal("2500 (+500)", gameplay.creditsInfoText.text);
        Assert.Equal("1/1(100%)", gameplay.thiefCountsText.text);
        Assert.Equal("6", gameplay.levelText.text);
        Assert.True(gameplay.levelUp.gameObject.activeSelf && !gameplay.levelDown.gameObject.activeSelf);
        Assert.False(gameplay.barricades[0].gameObject.activeSelf);
        Host.Do("run 0.6");
        Assert.False(gameplay.escapingPanel.gameObject.activeSelf);

        // After restorePoliceTime a contact starts a chase; slow beside a police car for catchingTime: caught.
        Contact(police[0], player);
        Assert.Equal(Chase, gameplay.thiefModeState);
        Park(police[0], 200, 208, 180);
        credits = RunToEnd(gameplay);
        Assert.True(gameplay.restoringAfterChase);
        Assert.InRange(gameplay.currentChaseElapsedTime, 3, 3.5f);
        Assert.Contains("text Canvas/CatchingPanel/CatchingText: Caught by the police!", Host.Do("screen"));
        Host.Do("run 2.6");
        // The loss takes 200 plus round(200 * 0.30) and lowers the level back to 5.
        Assert.Equal(credits - 260, Credits(gameplay));
        Assert.Equal("260 (-60)", gameplay.creditsInfoText.text);
        Assert.Equal("1/2(50%)", gameplay.thiefCountsText.text);
        Assert.Equal("5", gameplay.levelText.text);
        Assert.True(!gameplay.levelUp.gameObject.activeSelf && gameplay.levelDown.gameObject.activeSelf);
        Assert.False(gameplay.catchingPanel.gameObject.activeSelf);
    }

    [Fact]
    public void GraceTimer_ArmsOnlyWhenSeenAndDisarmsUnderTheLimit()
    {
        Gameplay gameplay = Start();
        Car player = gameplay.playerCar;
        ParkAll(60, 20, 0); // facing north, the block at x, z 30..90 ahead

        // Behind the block (75 m off, in the view cone): not seen, nothing arms, the text does not blink.
        Assert.Equal(new HashSet<bool> { true }, Speed(player, 60, 95, 30, 90));
        Assert.False(gameplay.isInInfregement);
        Assert.Equal(Free, gameplay.thiefModeState);

        // Seen: armed; it stays armed out of sight while speeding, and dropping under the limit disarms it.
        Speed(player, 60, 27, 30, 2);
        Assert.True(gameplay.isInInfregement);
        Speed(player, 60, 95, 30, 30);
        Assert.True(gameplay.isInInfregement);
        Speed(player, 60, 95, 20, 1);
        Assert.False(gameplay.isInInfregement);
        Assert.Equal(new HashSet<bool> { true }, Speed(player, 60, 95, 30, 60));
        Assert.Equal(Free, gameplay.thiefModeState);
    }

    [Fact]
    public void ContactDuringChase_DoesNotRestartIt()
    {
        Gameplay gameplay = Start();
        Car player = gameplay.playerCar;
        Car[] police = ParkAll(100, -120, 180);
        for (int i = 0; i < 4; i++) gameplay.barricades[i].activationRatio = i == 3 ? 1 : 0;
        Drive(player, 100, -150, 0, 0);
        Contact(police[0], player);
        Assert.Equal(Chase, gameplay.thiefModeState);
        Host.Do("run 1");
        Contact(police[0], player);
        Host.Do("step 1");
        Assert.InRange(gameplay.currentChaseElapsedTime, 1.1f, 1.5f);

        // Slow inside the one shown barricade (the last), no police car near: caught.
        Park(police[0], -200, 200, 0);
        Drive(player, -60, 0, 0, 0);
        RunToEnd(gameplay);
        Assert.True(gameplay.catchingPanel.gameObject.activeSelf);
    }

    [Fact]
    public void CreditsLevelAndCounts_AfterEachOutcome_AreKeptForTheNextGame()
    {
        Gameplay gameplay = Start();
        gameplay.minChaseDuration = 0; gameplay.timeToEscape = 1;
        Car[] police = ParkAll(100, -120, 180);
        Drive(gameplay.playerCar, 100, -150, 0, 0);
        Contact(police[0], gameplay.playerCar);
        Park(police[0], -200, 200, 0);
        RunToEnd(gameplay);
        Host.Do("run 3");
        int credits = Credits(gameplay);

        Assert.Equal("", Host.Do("menu"));
        gameplay = Play();
        Assert.Equal(credits, Credits(gameplay));
        Assert.Equal("6", gameplay.levelText.text);
        Assert.True(gameplay.levelUp.gameObject.activeSelf);
        Assert.Equal("1/1(100%)", gameplay.thiefCountsText.text);

        police = ParkAll(100, -120, 180);
        Drive(gameplay.playerCar, 100, -150, 0, 0);
        Contact(police[0], gameplay.playerCar);
        RunToEnd(gameplay);
        Host.Do("run 3");
        credits = Credits(gameplay);

        Assert.Equal("", Host.Do("menu"));
        gameplay = Play();
        Assert.Equal(credits, Credits(gameplay));
        Assert.Equal("5", gameplay.levelText.text);
        Assert.True(gameplay.levelDown.gameObject.activeSelf);
        Assert.Equal("1/2(50%)", gameplay.thiefCountsText.text);
    }

    [Fact]
    public void SavedLevel_ReadsTheSameWhateverTheCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            foreach (string name in new[] { "en", "es" })
            {
                CultureInfo.CurrentCulture = new CultureInfo(name);
                foreach (string saved in new[] { "0.40", "0,40" })
                {
                    GameSettings.GetLevel(new GameSettings.GameLevel { level = saved, won = true }, 20, 5, 1, 2, .5f, .9f, out float level, out _, out _);
                    Assert.Equal(.45f, level, 3);
                }
            }
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }
}
