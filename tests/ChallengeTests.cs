// Challenge races (issue 8): from the city trigger through the track scene and back, each from Host.Start
// on a fresh persistent data path, with the Hatchback (class C: the price and reward do not grow with the level).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ChallengeTests
{
    static Gameplay G => Object.FindObjectOfType<Gameplay>();
    static RaceController RC => Object.FindObjectOfType<RaceController>();
    static Vector3 Entry => Scenes.challengeRaces[0].position;

    static void Play()
    {
        // A new temporary folder per run, so level, credits and best times start fresh in every
        // test.
        Host.Start(Directory.CreateTempSubdirectory("challenge").FullName);
        Host.Do("garage Civil Challenge");
        Host.Do("press PlayButton");
        // Runs 1 s so the city scene, level panel and map markers are in place before the first
        // checks.
        Engine.Run(1);
    }

    /// <summary>
    /// Teleports the player car, then steps two frames so the asserts that follow read the state
    /// after the engine has reacted to the new position.
    /// </summary>
    static void Drive(Vector3 position)
    {
        G.playerCar.transform.position = position;
        Engine.Step(2);
    }

    /// Presses the panel's button and runs until the countdown is over.
    static void Start(string button = "ChallengeCreditsButton")
    {
        Assert.Equal("", Host.Do("press " + button));
        // Steps up to 900 frames, stopping once a RaceController exists and is racing. The RC null
        // check covers the frames before the track has loaded.
        for (int i = 0; i < 900 && (RC == null || RC.raceState != RaceController.RaceState.Racing); i++) Engine.Step();
    }

    /// Presses Exit and runs until control is back; gives the screen just after the press.
    static string Exit()
    {
        // The screen is captured right after the press, before Engine.Run(3), so that any message
        // shown only briefly on exit can be checked.
        Assert.Equal("", Host.Do("press RaceExitButton"));
        string screen = Host.Screen();
        Engine.Run(3);
        return screen;
    }

    /// Puts the car on a checkpoint, facing the race direction.
    static void Pass(Car car, int split)
    {
        // Picks the checkpoint for this split in race direction. With direction -1, splits 1, 2,
        // 3, 0 map to indices 3, 2, 1, 0. The +4 keeps the left operand non-negative, since C# %
        // keeps the sign of the dividend.
        Transform t = RC.splits[(4 + split * RC.direction) % 4].transform;
        // The checkpoint's world position is turned into the track's local space before asking the
        // spline for its nearest point, giving the spline parameter tf used for the tangent below.
        float tf = RC.track.GetNearestPointTF(RC.track.transform.InverseTransformPoint(t.position));
        car.transform.position = t.position;
        car.transform.rotation = Quaternion.LookRotation(RC.track.GetTangent(tf) * RC.direction);
        Engine.Step(2);
    }

    /// Waits, then drives one lap through the checkpoints to the start line.
    static void Lap(Car car, float wait = 0)
    {
        Engine.Run(wait);
        // Passes the checkpoints in order and ends on split 0, so each call completes one lap at
        // the start line.
        foreach (int split in new[] { 1, 2, 3, 0 }) Pass(car, split);
    }

    static Car Driver(int gridPosition) { return RC.raceDrivers.First(d => d.gridPosition == gridPosition).GetComponent<Car>(); }
    static int Lit() { return Object.FindObjectOfType<RaceSemaphore>().GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Light")); }
    /// <summary>
    /// Drops the first character, the L or R prefix seen in the panel texts such as L99:59.999, so
    /// the value can be compared with a prefixed panel line later.
    /// </summary>
    static string Best(string text) { return text.Substring(1); }
    /// <summary>
    /// Counts only the active map children whose names start with ChallengeRaceMarker.
    /// </summary>
    static int Markers() { return Enumerable.Range(0, G.map.content.childCount).Count(i => G.map.content.GetChild(i).name.StartsWith("ChallengeRaceMarker") && G.map.content.GetChild(i).gameObject.activeSelf); }

    [Fact]
    public void ChallengeRace_PayRaceFinishAndExit()
    {
        Play();
        // Two active markers are expected, one per race in Scenes.challengeRaces; the test at 626
        // expects them hidden during a race and at 662 shown again afterwards.
        Assert.Equal(2, Markers());
        Assert.Contains("text Canvas/LevelPanel/LevelText: 5", Host.Screen());

        Drive(Entry);
        string screen = Host.Screen();
        foreach (string line in new[] { "titleText: Challenge Race 01", "numberText: 1/2", "priceText: 500", "rewardText: 1,000", "bestLapTimeText: L99:59.999", "bestRaceTimeText: R99:59.999" })
            Assert.Contains("text Canvas/ChallengePanel/" + line, screen);
        // Moving 30 units from the entry and waiting 1 s must close the panel. Driving back
        // reopens it for the payment below.
        Drive(Entry + new Vector3(30, 0, 0));
        Engine.Run(1);
        Assert.DoesNotContain("ChallengePanel", Host.Screen());
        Drive(Entry);

        // Pay: the track loads behind the loading panel, whose bar fills as the grid fills.
        Assert.Equal("", Host.Do("press ChallengeCreditsButton"));
        Assert.Contains("text Canvas/CreditsInfoText: Challenge, -500", Host.Screen());
        var bar = new List<float>();
        // Records the loading bar each frame until the race HUD is active, capped at 300 frames.
        while (!G.raceHUD.isActiveAndEnabled && bar.Count < 300)
        {
            Engine.Step();
            bar.Add(G.challengeLoadingPanel.progressBarImage.fillAmount);
            if (RC != null) Assert.True(G.challengeLoadingPanel.gameObject.activeSelf);
        }
        Assert.Contains("scene RaceTrack01", Host.Screen());
        // Distinct keeps the order of first appearance: steps of 1/8 from 0 to 0.75, then a jump
        // straight to 1.
        Assert.Equal(new[] { 0f, .125f, .25f, .375f, .5f, .625f, .75f, 1f }, bar.Distinct());

        // Five drivers of the classes allowed at level 5 (0.25) with its tire friction; the player last, held.
        var ai = RC.raceDrivers.Where(d => !d.isPlayer).Select(d => d.GetComponent<Car>()).ToArray();
        Assert.Equal(5, ai.Length);
        Assert.All(ai, car => Assert.Contains(car.carClass, new[] { Car.CarClass.B, Car.CarClass.C }));
        Assert.All(ai, car => Assert.Equal(1.375f, car.controller.tireFriction));
        // With five AI drivers the player takes grid slot 6, the last. Its index in gridPositions
        // is 5, as checked at 638.
        Assert.Equal(6, RC.playerRaceDriver.gridPosition);
        Assert.Equal(0, Markers());
        Assert.True(G.playerCar.input.disabledCarControls);

        // Countdown: the semaphore lights row by row with 3, 2, 1, and goes dark at the start.
        var countdown = new List<string>();
        while (RC.raceState != RaceController.RaceState.Racing && countdown.Count < 20)
        {
            Engine.Step();
            string shown = G.raceHUD.messageText.text + "|" + Lit();
            if (countdown.LastOrDefault() != shown) countdown.Add(shown);
        }
        // Each entry is message text and lit light count, recorded only when it changes. It runs
        // from no message with 0 lights, through 3 with 2, 2 with 4 and 1 with 6, back to no
        // message with 0 at the start.
        Assert.Equal(new[] { "|0", "3|2", "2|4", "1|6", "|0" }, countdown);
        Assert.InRange(Vector3.Distance(RC.gridPositions[5].transform.position, G.playerCar.transform.position), 0, 1);
        Assert.False(G.playerCar.input.disabledCarControls);
        Assert.Contains("text Canvas/RaceHUD/playerPositionText: P06", Host.Screen());

        Lap(G.playerCar);
        Assert.Contains("text Canvas/RaceHUD/playerPositionText: P01", Host.Screen());
        Lap(G.playerCar, 1);
        Lap(G.playerCar, 1);
        screen = Host.Screen();
        Assert.Contains("text Canvas/RaceHUD/finalRewardText: You have earned 1,000", screen);
        Assert.Contains("text Canvas/RaceHUD/messageText: Race Finished", screen);
        string bestLap = Best(G.raceHUD.lapTimeText.text), raceTime = Best(G.raceHUD.raceTimeText.text);

        // Exit: paid, back where it entered, track gone, control back, the next level and the records shown.
        Assert.Contains("text Canvas/CreditsInfoText: Challenge, 1000", Exit());
        screen = Host.Screen();
        Assert.DoesNotContain("RaceTrack01", screen);
        Assert.DoesNotContain("RaceHUD", screen);
        Assert.Contains("text Canvas/LevelPanel/LevelText: 6", screen);
        Assert.Contains("text Canvas/ChallengePanel/bestLapTimeText: L" + bestLap, screen);
        Assert.Contains("text Canvas/ChallengePanel/bestRaceTimeText: R" + raceTime, screen);
        // Vector3 == allows a tiny tolerance, so this checks the car is back at the entry point up
        // to rounding.
        Assert.Equal(Entry, G.playerCar.transform.position);
        Assert.False(G.playerCar.input.disabledCarControls);
        Assert.Empty(Object.FindObjectsOfType<RaceDriver>());
        Assert.Equal(2, Markers());
    }

    [Fact]
    public void Practice_RacesAloneWithNoLapLimitAndNoPay()
    {
        Play();
        // Practice must still work when a challenge has no map marker.
        G.challengeManager.challenges[1].mapMarker = null; // a challenge with no map marker
        Drive(Entry);
        Start("ChallengePracticeButton");
        Assert.Single(RC.raceDrivers);
        Assert.Contains("text Canvas/RaceHUD/raceLapsText: |--", Host.Screen());
        // Four laps, one more than the three that end a race in the other tests, and the player is
        // still racing, since practice has no lap limit.
        for (int i = 0; i < 4; i++) Lap(G.playerCar);
        Assert.Equal(RaceDriver.DriverState.Racing, RC.playerRaceDriver.driverState);
        Assert.DoesNotContain("Challenge,", Exit());
        string screen = Host.Screen();
        Assert.Contains("text Canvas/LevelPanel/LevelText: 5", screen);
        Assert.Contains("bestLapTimeText: L99:59.999", screen);
    }

    [Fact]
    public void Payout_ByFinishingPlace()
    {
        Play();
        Drive(Entry);
        // Entry place-1 is the payout for each place. finalRewardText shows it with N0 grouping,
        // giving 1,000, while CreditsInfoText shows the raw number.
        int[] payout = { 1000, 550, 350, -100, -150, -200 };
        for (int place = 1; place <= 6; place++)
        {
            Start();
            // The drivers on grid slots 1 to place-1 each finish three laps first, so the player
            // comes in at place. For place 3, drivers 1 and 2 finish, then the player does.
            for (int i = 1; i < place; i++)
                for (int lap = 0; lap < 3; lap++) Lap(Driver(i));
            for (int lap = 0; lap < 3; lap++) Lap(G.playerCar);
            Assert.Equal(place, RC.playerRaceDriver.finalPosition);
            Assert.Contains("finalRewardText: You have earned " + payout[place - 1].ToString("N0"), Host.Screen());
            // Exit brings the car back to the entry, so the next loop can call Start without
            // driving there again.
            Assert.Contains("text Canvas/CreditsInfoText: Challenge, " + payout[place - 1], Exit());
        }
    }

    [Fact]
    public void DuringARace_ASecondTriggerIsIgnoredAndLeavingEarlyPaysNothing()
    {
        Play();
        Drive(Entry);
        Start();
        Lap(G.playerCar);
        // Fires the second race's trigger directly during the race; it must show no challenge
        // panel.
        G.challengeManager.TriggerChallengeEnter(G.challengeManager.challenges[1].trigger);
        Assert.DoesNotContain("ChallengePanel", Host.Screen());
        // Leaving before the finish shows no credits message, and the level stays 5.
        Assert.DoesNotContain("CreditsInfoText", Exit());
        string screen = Host.Screen();
        Assert.DoesNotContain("RaceTrack01", screen);
        Assert.Equal(Entry, G.playerCar.transform.position);
        Assert.Contains("text Canvas/LevelPanel/LevelText: 5", screen);
        Assert.Contains("text Canvas/ChallengePanel/titleText: Challenge Race 01", screen);
        Assert.Contains("bestLapTimeText: L99:59.999", screen);
        Assert.Contains("bestRaceTimeText: R99:59.999", screen);
    }

    [Fact]
    public void Laps_AreCountedAndTheBestTimesKept()
    {
        Play();
        Drive(Scenes.challengeRaces[1].position);  // the second race runs against its spline
        Start();
        // Laps of 1 s, 0.5 s and 1.5 s of waiting plus 8 frames of checkpoints (1/30 s each).
        Lap(G.playerCar, 1);
        // After the first lap the lap counter reads L02, the lap now being driven.
        Assert.Contains("text Canvas/RaceHUD/raceElapsedLapsText: L02", Host.Screen());
        Lap(G.playerCar, .5f);
        // The second lap (0.5 s wait) beats the first (1 s), and lapTimeUpImage is expected to be
        // shown. After the slower third lap, lapTimeDownImage is expected instead.
        Assert.True(G.raceHUD.lapTimeUpImage.gameObject.activeSelf);
        Lap(G.playerCar, 1.5f);
        string screen = Host.Screen();
        Assert.Contains("text Canvas/RaceHUD/raceElapsedLapsText: L03", screen);
        Assert.Contains("text Canvas/RaceHUD/finalRewardText", screen);
        Assert.True(G.raceHUD.lapTimeDownImage.gameObject.activeSelf);
        float best = RC.playerRaceDriver.bestLapTime, race = RC.playerRaceDriver.raceElapsedTime;
        // Best lap is the second: 0.5 s plus 8 frames of 1/30 s, about 0.767 s, within 0.03 s.
        Assert.InRange(best, .5f + 8 / 30f - .03f, .5f + 8 / 30f + .03f);
        // Race time is waits of 1 + 0.5 + 1.5 = 3 s plus 3 × 8 = 24 frames, about 3.8 s, within
        // 0.07 s.
        Assert.InRange(race, 3f + 24 / 30f - .07f, 3f + 24 / 30f + .07f);
        Exit();
        Assert.Contains("bestLapTimeText: L" + best.GetFormattedTimeInMinutes(), Host.Screen());
        Assert.Contains("bestRaceTimeText: R" + race.GetFormattedTimeInMinutes(), Host.Screen());

        // A slower race keeps both records.
        Start();
        // Each lap here takes about 1.2 + 8/30 ≈ 1.47 s, about 4.4 s in all, so neither record is
        // beaten.
        for (int i = 0; i < 3; i++) Lap(G.playerCar, 1.2f);
        Exit();
        Assert.Contains("bestLapTimeText: L" + best.GetFormattedTimeInMinutes(), Host.Screen());
        Assert.Contains("bestRaceTimeText: R" + race.GetFormattedTimeInMinutes(), Host.Screen());
    }

    [Fact]
    public void Positions_FollowTheDistanceDriven()
    {
        Play();
        Drive(Entry);
        Start();
        Engine.Step();
        // One frame after the start, every driver's position equals its grid slot.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, RC.raceDrivers.OrderBy(d => d.gridPosition).Select(d => d.position));
        Pass(G.playerCar, 1);
        Assert.Contains("text Canvas/RaceHUD/playerPositionText: P01", Host.Screen());
        Pass(Driver(3), 1);
        Pass(Driver(3), 2);
        // Driver 3 passing two checkpoints puts it ahead of the player, who has passed one, so
        // driver 3 leads and the player drops to P02.
        Assert.Equal(1, RC.raceDrivers.First(d => d.gridPosition == 3).position);
        Assert.Contains("text Canvas/RaceHUD/playerPositionText: P02", Host.Screen());
    }
}
