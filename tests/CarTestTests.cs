// Car test (issue 7): the garage's Test car button, from the start.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CarTestTests
{
    /// <summary>
    /// Name of the one active car among the garage's cars. Single throws unless exactly one is
    /// active, so this also checks that the garage shows a single car.
    /// </summary>
    static string ShownCar() { return Object.FindObjectOfType<Garage>().cars.Single(c => c.activeSelf).name; }

    [Fact]
    public void TestCar_DrivesShownLockedCar_EndSplashThenGarageShowsIt_ExitReturnsAtOnce()
    {
        // Each run gets a new temporary folder as its data path, so it starts with nothing saved.
        Host.Start(Directory.CreateTempSubdirectory("cartest").FullName);
        Host.Do("garage Normal");
        Host.Do("press SelectButton");
        Host.Do("garage Normal");
        // The checks below expect Hatchback to stay selected while Coupe is only shown, so Coupe
        // is browsed to here, not selected.
        Host.Do("press Coupe");
        Assert.Equal("", Host.Do("press TestCarButton"));
        Host.Do("run 1");
        var gameplay = Object.FindObjectOfType<Gameplay>();
        Assert.Equal(AppConst.GameMode.CarTest, gameplay.gameMode);
        Assert.Equal("PlayerCar_Coupe", gameplay.playerCar.name);
        Assert.Equal(Car.GameState.Locked, gameplay.playerCar.gameSetting.currentState);
        Assert.True(gameplay.catchingPanel == null && gameplay.thiefEscapedSplashScreen == null && gameplay.onLeftRoomSplashScreen == null
            && gameplay.challengeManager == null && gameplay.allowedMaxSpeedPanel == null && gameplay.mainSpline == null);
        Assert.False(gameplay.levelPanel.gameObject.activeSelf);

        // The end splash after carTestDuration; the garage 2 s after it has faded in.
        float start = Time.time, shown = 0, faded = 0;
        var splash = gameplay.carTestEndSplashScreen;
        // Steps frame by frame until a Garage exists, giving up after 130 s of game time so a
        // stuck flow still ends the loop.
        while (Object.FindObjectOfType<Garage>() == null && Time.time < start + 130)
        {
            Engine.Step();
            if (shown == 0 && splash.gameObject.activeSelf) shown = Time.time;
            // Records the first frame on which the splash is fully faded in, and checks its text
            // is on screen at that moment.
            if (faded == 0 && splash != null && splash.GetComponent<CanvasGroup>().alpha == 1) { faded = Time.time; Assert.Contains("Test drive over", Host.Screen()); }
        }
        // The splash must appear within the last 1.5 s before carTestDuration has passed since the
        // start.
        Assert.InRange(shown - start, gameplay.carTestDuration - 1.5f, gameplay.carTestDuration);
        // The garage must appear 2 to 2.5 s after the splash finished fading in.
        Assert.InRange(Time.time - faded, 2f, 2.5f);
        Host.Settle();
        Assert.Equal("Coupe", ShownCar());
        // A test drive leaves the selected car unchanged, Hatchback, while the garage still shows
        // Coupe.
        Assert.Equal("Hatchback", PlayerPrefsObject.selectedCar());

        // Exit from the pause menu goes back the same way, at once.
        Host.Do("press TestCarButton");
        Host.Do("run 1");
        Host.Do("press PauseButton");
        Assert.Equal("", Host.Do("press ExitButton"));
        Host.Settle();
        Assert.Equal("Coupe", ShownCar());
        Assert.Equal("Hatchback", PlayerPrefsObject.selectedCar());
    }
}
