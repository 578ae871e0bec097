// App start and saved settings (issue 2), each from Host.Start on a fresh persistent data path.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test starts the host on its own new temporary directory, so saved settings never pass
/// between tests.
/// </summary>
public class StartTests
{
    static string NewPath() { return Directory.CreateTempSubdirectory("start").FullName; }
    /// <summary>
    /// Drops the part below a millisecond; for example, 12345678 ticks become 12340000. Saved
    /// session times read back only to the millisecond.
    /// </summary>
    static DateTime Ms(DateTime d) { return d.AddTicks(-(d.Ticks % TimeSpan.TicksPerMillisecond)); }

    [Fact]
    public void AppStart_BringsUpManagersAndCountsSessions()
    {
        // Clears Facebook's static state left by other test classes before this start brings the
        // manager up.
        Facebook.Unity.FB.ResetStandIn();
        string path = NewPath();
        Host.Start(path);
        Assert.True(AppManager.initialized);
        Assert.Equal(1, Object.FindObjectOfType<AppManager>().sessions);
        Assert.Equal("AppManager", Object.FindObjectOfType<AppManager>().name);
        Assert.True(GamesServicesManager.initialized);
        Assert.True(FacebookManager.initialized);
        Assert.Equal("FBManager", Object.FindObjectOfType<FacebookManager>().name);
        Assert.InRange(AppManager.now, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        // On the first start, the current session is the start time and the last session is
        // SystemHelper.minDateTime.
        Assert.Equal(AppManager.now, PlayerPrefsObject.currentSession());
        Assert.Equal(SystemHelper.minDateTime, PlayerPrefsObject.lastSession());
        DateTime first = AppManager.now;

        // A second start on the same path counts two sessions and moves the previous current
        // session, cut to milliseconds, into the last session.
        Host.Start(path);
        Assert.Equal(2, Object.FindObjectOfType<AppManager>().sessions);
        Assert.Equal(Ms(first), PlayerPrefsObject.lastSession());
        Assert.True(PlayerPrefsObject.currentSession() >= first);
    }

    [Fact]
    public void AppStart_LeavesLastSessionWhenClockWentBack()
    {
        string path = NewPath();
        Host.Start(path);
        // The saved current session is a day ahead of the clock, so the next start sees time that
        // went backwards.
        PlayerPrefsObject.currentSession(DateTime.UtcNow.AddDays(1));
        PlayerPrefsObject.lastSession(new DateTime(2020, 1, 1));
        Host.Start(path);
        // The last session is not overwritten in that case, but the current session still becomes
        // the new start time.
        Assert.Equal(new DateTime(2020, 1, 1), PlayerPrefsObject.lastSession());
        Assert.Equal(AppManager.now, PlayerPrefsObject.currentSession());
    }

    [Fact]
    public void AppStart_TakesVolumeFromPrefsAndTimeScaleOneOnEveryMenu()
    {
        string path = NewPath();
        Host.Start(path);
        PlayerPrefsObject.volume(0.25f);
        Host.Start(path);
        Assert.Equal(0.25f, AudioListener.volume);
        Assert.Equal(1f, Time.timeScale);

        // Going to the menu sets time scale back to 1 and applies the saved volume again,
        // overriding the 0.9 set here.
        Time.timeScale = 0;
        AudioListener.volume = 0.9f;
        Host.Do("menu");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.25f, AudioListener.volume);
    }

    [Fact]
    public void Pause_FreezesTimeAndMutes_ResumeRestoresBoth()
    {
        Host.Start(NewPath());
        Time.timeScale = 0.5f;
        AudioListener.volume = 0.5f;
        Host.Do("pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);
        float time = Time.time;
        Host.Do("run 1");
        // With time scale 0, Time.time does not advance during the run.
        Assert.Equal(time, Time.time);

        Host.Do("resume");
        // Resume restores the values that were in effect before the pause (0.5), not the defaults.
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(0.5f, AudioListener.volume);
    }

    [Fact]
    public void SavedSettings_ReadBackInNextStart_StoredScrambled()
    {
        string path = NewPath();
        Host.Start(path);
        PlayerPrefsObject.selectedCar("Police1");
        PlayerPrefsObject.enableFog(false);
        PlayerPrefsObject.totalDistance(12.5f);
        PlayerPrefsObject.policeModeLevel(3);
        PlayerPrefsHelper.SetObject("thiefGameLevel", new GameSettings.GameLevel { level = "0.5", won = false });

        Host.Start(path);
        Assert.Equal("Police1", PlayerPrefsObject.selectedCar());
        Assert.False(PlayerPrefsObject.enableFog());
        Assert.Equal(12.5f, PlayerPrefsObject.totalDistance());
        Assert.Equal(3, PlayerPrefsObject.policeModeLevel());
        var level = PlayerPrefsHelper.GetObject<GameSettings.GameLevel>("thiefGameLevel");
        Assert.Equal("0.5", level.level);
        Assert.False(level.won);

        // With encryption on, the plain key does not exist; the value is stored under the
        // encrypted key and is encrypted itself, and the integer 3 is stored as the string "3".
        Assert.True(PlayerPrefsHelper.enableEncryptionMode);
        Assert.False(PlayerPrefs.HasKey("selectedCar"));
        Assert.Equal("Police1", SecurityHelper.Decrypt(PlayerPrefs.GetString(SecurityHelper.Encrypt("selectedCar"))));
        Assert.Equal("3", SecurityHelper.Decrypt(PlayerPrefs.GetString(SecurityHelper.Encrypt("policeModeLevel"))));
    }

    [Fact]
    public void ShowRateUs_TrueOnEveryFrequencyCall()
    {
        Host.Start(NewPath());
        bool[] calls = new bool[7];
        for (int i = 0; i < calls.Length; i++) calls[i] = PlayerPrefsObject.showRateUs(3);
        // With frequency 3, only the 3rd and 6th calls answer true.
        Assert.Equal(new[] { false, false, true, false, false, true, false }, calls);
    }

    [Fact]
    public void ShowRateUs_NeverWhenDone_UndoneRestartsCycle()
    {
        Host.Start(NewPath());
        PlayerPrefsObject.rateUsDone(true);
        Assert.True(PlayerPrefsObject.rateUsDone());
        // While rateUsDone is set, every call answers false.
        for (int i = 0; i < 4; i++) Assert.False(PlayerPrefsObject.showRateUs(2));

        PlayerPrefsObject.rateUsDone(false);
        Assert.False(PlayerPrefsObject.rateUsDone());
        // After undoing, the first call with frequency 2 answers true, whereas on a fresh start
        // the first call is false.
        Assert.True(PlayerPrefsObject.showRateUs(2));
    }

    [Fact]
    public void Credits_NeverSavedBelowZero()
    {
        string path = NewPath();
        Host.Start(path);
        // Saving −50 credits stores and returns 0, and a restart still reads 0.
        Assert.Equal(0, PlayerPrefsObject.credits(-50));
        Host.Start(path);
        Assert.Equal(0, PlayerPrefsObject.credits());
    }

    [Fact]
    public void SteeringMode_ClampedToTouchOrTilt()
    {
        string path = NewPath();
        Host.Start(path);
        // Values above the range clamp to Tilt and values below it clamp to Touch; a raw 7 written
        // through the helper also reads back as Tilt after a restart.
        Assert.Equal(VehicleETCInput.SteeringMode.Tilt, PlayerPrefsObject.steeringMode((VehicleETCInput.SteeringMode)5));
        Assert.Equal(VehicleETCInput.SteeringMode.Touch, PlayerPrefsObject.steeringMode((VehicleETCInput.SteeringMode)(-2)));
        PlayerPrefsHelper.SetInt("steeringMode", 7);
        Host.Start(path);
        Assert.Equal(VehicleETCInput.SteeringMode.Tilt, PlayerPrefsObject.steeringMode());
    }

    [Fact]
    public void SavedDate_Unparsable_FallsBackToDefault()
    {
        string path = NewPath();
        Host.Start(path);
        PlayerPrefsHelper.SetString("lastShareGift", "not a date");
        Host.Start(path);
        // A saved string that does not parse as a date reads back as SystemHelper.minDateTime.
        Assert.Equal(SystemHelper.minDateTime, PlayerPrefsObject.lastShareGift());
    }

    [Fact]
    public void Version_TrimmedAndLowercased()
    {
        string path = NewPath();
        Host.Start(path);
        // The version is trimmed and lowercased when saved, and a restart reads back the same
        // normalized text.
        Assert.Equal("v1.2-beta", PlayerPrefsObject.version("  V1.2-Beta "));
        Host.Start(path);
        Assert.Equal("v1.2-beta", PlayerPrefsObject.version());
    }
}
