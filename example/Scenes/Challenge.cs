// Challenge mode's part: the race challenges in the city (trigger and map marker) under the
// ChallengeManager, the race HUD's exit and hidden controls, and the race track scenes they load.
using System.Linq;
using FluffyUnderware.Curvy;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The challenge races: where each waits in the city, its track and race direction, its price.</summary>
    public static readonly (string scene, Vector3 position, int direction, int price)[] challengeRaces =
    {
        ("RaceTrack01", new Vector3(120, 0, 120), 1, 500),
        ("RaceTrack02", new Vector3(-120, 0, -120), -1, 800),
    };

    /// <summary>Where the tracks lie, beyond the city's bounds.</summary>
    public static readonly Vector3 trackOrigin = new Vector3(1000, 0, 0);

    static partial void GameChallenge(Gameplay gameplay)
    {
        ChallengeManager manager = gameplay.challengeManager;
        manager.challenges = challengeRaces.Select((r, i) =>
        {
            var race = Host.Child(manager.transform, "ChallengeRace" + (i + 1), typeof(MapMarker), typeof(ChallengeRace)).GetComponent<ChallengeRace>();
            race.transform.position = r.position;
            race.sceneName = r.scene;
            race.direction = r.direction;
            race.price = r.price;
            race.raceHUD = gameplay.raceHUD;
            race.mapMarker = race.GetComponent<MapMarker>();
            race.trigger = Host.Child(race.transform, "Trigger", typeof(BoxCollider), typeof(ChallengeTrigger)).GetComponent<ChallengeTrigger>();
            race.trigger.trigger = race.trigger.GetComponent<BoxCollider>();
            ((BoxCollider)race.trigger.trigger).size = new Vector3(12, 4, 12);
            return (Challenge)race;
        }).ToArray();

        // The loading panel starts clear, so it fades in over the city.
        manager.loadingPanel.GetComponent<CanvasGroup>().alpha = 0f;
        // The race HUD: leaving the race, and the controls it hides while racing.
        GameButton(gameplay.raceHUD.transform, "RaceExitButton", manager.panel.ExitButton_OnClick);
        Transform canvas = gameplay.levelPanel.parent;
        gameplay.raceHUD.hideControls = new[] { gameplay.levelPanel, (RectTransform)canvas.Find("PauseButton") };
    }

    static partial void RegisterRaceTracks()
    {
        foreach (var r in challengeRaces)
        {
            int direction = r.direction;
            Engine.RegisterScene(r.scene, s => RaceTrack(direction));
        }
    }

    /// <summary>
    /// A closed 100 x 200 m loop; the start line is in the middle of its first side, the grid behind
    /// it in the race direction, a checkpoint in the middle of each side.
    /// </summary>
    static void RaceTrack(int direction)
    {
        var root = new GameObject("RaceTrack").transform;
        root.position = trackOrigin;
        var controller = root.gameObject.AddComponent<RaceController>();
        controller.track = Loop(root, "Track", 50, 100);
        controller.alternativeTrack = Loop(root, "AlternativeTrack", 46, 96);

        var splits = new[] { new Vector3(50, 0, 0), new Vector3(0, 0, 100), new Vector3(-50, 0, 0), new Vector3(0, 0, -100) };
        controller.splits = splits.Select((p, i) =>
        {
            var split = Host.Child(root, i == 0 ? "StartLine" : "Split" + i, typeof(BoxCollider), typeof(RaceTrackSplit)).GetComponent<RaceTrackSplit>();
            split.transform.localPosition = p;
            split.coll = split.GetComponent<BoxCollider>();
            ((BoxCollider)split.coll).size = i % 2 == 0 ? new Vector3(20, 4, 2) : new Vector3(2, 4, 20);
            return split;
        }).ToArray();

        controller.gridPositions = Enumerable.Range(0, 6).Select(k =>
        {
            var slot = Host.Child(root, "GridPosition" + (k + 1), typeof(RaceTrackGridPosition));
            slot.transform.localPosition = new Vector3(k % 2 == 0 ? 53 : 47, 0, -direction * (6 + controller.gridDistance * k));
            slot.transform.localRotation = Quaternion.Euler(0, direction > 0 ? 0 : 180, 0);
            return slot.GetComponent<RaceTrackGridPosition>();
        }).ToArray();

        var semaphore = Host.Child(root, "Semaphore", typeof(RaceSemaphore)).GetComponent<RaceSemaphore>();
        semaphore.transform.localPosition = new Vector3(50, 6, 0);
        semaphore.raceController = controller;
        GameObject[] Row(int n) => new[] { Host.Child(semaphore.transform, "Light" + n + "L"), Host.Child(semaphore.transform, "Light" + n + "R") };
        semaphore.firstLightsRow = Row(1);
        semaphore.secondLightsRow = Row(2);
        semaphore.thirdLightsRow = Row(3);
    }

    /// <summary>A closed rectangle spline of half sizes x, z, its control points in track order.</summary>
    static CurvySpline Loop(Transform parent, string name, float x, float z)
    {
        var spline = Host.Child(parent, name, typeof(CurvySpline)).GetComponent<CurvySpline>();
        spline.Closed = true;
        foreach (var p in new[] { new Vector3(x, 0, -z), new Vector3(x, 0, z), new Vector3(-x, 0, z), new Vector3(-x, 0, -z) })
            Host.Child(spline.transform, "CP", typeof(CurvySplineSegment)).transform.localPosition = p;
        return spline;
    }
}
