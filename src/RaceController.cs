using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs the race of a track scene: puts the drivers on the grid, counts down, times laps at the
/// checkpoints (splits[0] is the start and finish line), ranks the drivers and ends the race when
/// the player finishes.
/// </summary>
public class RaceController : MonoBehaviour
{
    public enum RaceState
    {
        Grid,
        Countdown,
        Racing,
        Finish
    }

    [Serializable]
    public class CountdownEvent : UnityEvent<int, int>
    {
    }

    [Serializable]
    public class DriverEvent : UnityEvent<RaceDriver>
    {
    }

    public int direction = 1;
    /// <summary>
    /// Slots from pole (0) backwards; a driver takes the slot of its grid position.
    /// </summary>
    public RaceTrackGridPosition[] gridPositions;
    public CurvySpline track;
    public CurvySpline alternativeTrack;
    public float gridDistance = 8f;
    public int laps = 3;
    /// <summary>
    /// Checkpoints in track order; the race passes them forward (direction 1) or backward.
    /// </summary>
    public RaceTrackSplit[] splits;

    public UnityEvent onInit = new UnityEvent();
    /// <summary>
    /// (remaining, total) each second of the countdown, down to 0 when the race starts.
    /// </summary>
    public CountdownEvent onCountdown = new CountdownEvent();
    public UnityEvent onRaceStart = new UnityEvent();
    /// <summary>
    /// The leader has begun a new lap (currentLap).
    /// </summary>
    public UnityEvent onRaceStartLap = new UnityEvent();
    public DriverEvent onDriverRaceEnd = new DriverEvent();
    public UnityEvent onRaceEnd = new UnityEvent();

    public List<RaceDriver> raceDrivers = new List<RaceDriver>();
    public RaceDriver playerRaceDriver { get; private set; }
    public RaceState raceState { get; private set; }
    /// <summary>
    /// The leader's lap: laps + 1 once the winner has crossed the line.
    /// </summary>
    public int currentLap { get; private set; }
    public Coroutine countdownCoroutine { get; private set; }

    void Start()
    {
        foreach (var split in splits)
        {
            if (split.onEnter == null)
            {
                split.onEnter = new RaceTrackSplit.RaceTrackSplitEvent();
            }
            split.onEnter.AddListener(OnSplitEnter);
        }
    }

    public void AddDriver(RaceDriver driver)
    {
        raceDrivers.Add(driver);
        if (driver.isPlayer)
        {
            playerRaceDriver = driver;
        }
    }

    /// <summary>
    /// Chains the checkpoints in the race direction and puts every driver, stopped, on its slot.
    /// </summary>
    public void Init()
    {
        int step = direction < 0 ? -1 : 1;
        for (int i = 0; i < splits.Length; i++)
        {
            splits[i].next = splits[(i + step + splits.Length) % splits.Length];
        }
        foreach (var driver in raceDrivers)
        {
            Transform slot = gridPositions[driver.gridPosition - 1].transform;
            driver.carRigidbody.velocity = Vector3.zero;
            driver.carRigidbody.angularVelocity = Vector3.zero;
            driver.SetGridPosition(slot.position, slot.rotation);
        }
        currentLap = 0;
        raceState = RaceState.Grid;
        onInit.Invoke();
    }

    public void StartCountdown(int seconds)
    {
        raceState = RaceState.Countdown;
        countdownCoroutine = StartCoroutine(Countdown(seconds));
    }

    IEnumerator Countdown(int total)
    {
        for (int remaining = total; remaining > 0; remaining--)
        {
            onCountdown.Invoke(remaining, total);
            yield return new WaitForSeconds(1f);
        }
        onCountdown.Invoke(0, total);
        countdownCoroutine = null;
        StartRace();
    }

    /// <summary>
    /// Race and lap 1 clocks start for all; each driver's last checkpoint is the start line, so
    /// crossing it from a grid behind the line does not count a lap.
    /// </summary>
    void StartRace()
    {
        raceState = RaceState.Racing;
        foreach (var driver in raceDrivers)
        {
            driver.BeginRaceTiming(Time.time);
            driver.BeginLapTiming(Time.time);
            driver.currentSplit = splits[0];
        }
        onRaceStart.Invoke();
        currentLap = 1;
        onRaceStartLap.Invoke();
    }

    /// <summary>
    /// Only the driver's next checkpoint counts; the start line after all of them ends a lap, and
    /// the lap after the last finishes the driver.
    /// </summary>
    void OnSplitEnter(RaceDriver driver, RaceTrackSplit split)
    {
        if (raceState != RaceState.Racing || driver.driverState != RaceDriver.DriverState.Racing
            || driver.currentSplit == null || driver.currentSplit.next != split)
        {
            return;
        }
        driver.currentSplit = split;
        if (split != splits[0])
        {
            return;
        }
        driver.BeginLapTiming(Time.time);
        if (driver.lap > currentLap)
        {
            currentLap = driver.lap;
            onRaceStartLap.Invoke();
        }
        if (driver.lap > laps)
        {
            FinishDriver(driver);
            if (driver.isPlayer)
            {
                EndRace();
            }
        }
    }

    void Update()
    {
        if (raceState != RaceState.Racing)
        {
            return;
        }
        int position = raceDrivers.Count(d => d.driverState == RaceDriver.DriverState.Finish) + 1;
        foreach (var driver in Running())
        {
            driver.position = position++;
        }
    }

    /// <summary>
    /// Drivers still racing, leader first: most laps, then furthest along the track.
    /// </summary>
    List<RaceDriver> Running()
    {
        return raceDrivers.Where(d => d.driverState != RaceDriver.DriverState.Finish)
            .OrderByDescending(d => d.lap).ThenByDescending(d => d.distance).ToList();
    }

    void FinishDriver(RaceDriver driver)
    {
        int finalPosition = raceDrivers.Count(d => d.driverState == RaceDriver.DriverState.Finish) + 1;
        driver.CloseRaceTiming(Time.time, finalPosition);
        onDriverRaceEnd.Invoke(driver);
    }

    /// <summary>
    /// The player is done: the others finish where they run now.
    /// </summary>
    void EndRace()
    {
        raceState = RaceState.Finish;
        foreach (var driver in Running())
        {
            FinishDriver(driver);
        }
        onRaceEnd.Invoke();
    }
}
