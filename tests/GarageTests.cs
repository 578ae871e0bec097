// Car catalogue, garage screen and daily rewards (issue 3), each from Host.Start on a fresh
// persistent data path, then the catalogue's and the garage's rules.
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Mode = GameSettings.ForcedUnlockMode;

/// <summary>
/// Garage and catalogue tests run on a fresh data path each, several restarting the host on the
/// same path to check what was saved.
/// </summary>
public class GarageTests
{
    /// <summary>
    /// The path is returned so a test can restart on the same saved data.
    /// </summary>
    static string Start()
    {
        string path = Directory.CreateTempSubdirectory("garage").FullName;
        Host.Start(path);
        return path;
    }

    /// <summary>
    /// Any non-empty reply fails the assert and becomes its message.
    /// </summary>
    static void Do(params string[] commands) { foreach (string c in commands) { string r = Host.Do(c); Assert.True(r == "", r); } }
    static string Shown() { return Object.FindObjectOfType<Car>().name; }
    static bool Active(string name) { return Object.FindObjectsOfType<Transform>().Any(t => t.name == name && t.gameObject.activeInHierarchy); }
    static GarageCarouselItem Item(string car) { return Object.FindObjectsOfType<GarageCarouselItem>().Single(i => i.name == car); }
    /// <summary>
    /// The item's own Image comes first and is skipped, leaving the names of its mark images.
    /// </summary>
    static string Marks(string car) { return string.Join(",", Item(car).GetComponentsInChildren<Image>().Skip(1).Select(i => i.name)); }
    static Car.GameState State(string car) { return GameSettings.GetCarSetting(car).currentState; }
    /// <summary>
    /// Checks both the saved balance and the shown text, formatted the same way.
    /// </summary>
    static void Credits(int credits)
    {
        Assert.Equal(credits, PlayerPrefsObject.credits());
        Assert.Equal(credits.ToString("N0", LocalizationHelper.cultureInfo), Object.FindObjectOfType<CreditsText>().text);
    }

    [Fact]
    public void Catalogue_SortedMergedWithSavesAndCompletePrefabs()
    {
        string path = Start();
        var cars = GameSettings.GetCarSettings();
        // Nine cars in catalogue order with indexes 0 to 8; only the two hatchbacks start
        // unlocked.
        Assert.Equal(new[] { "Hatchback", "PoliceHatchback", "Pickup", "Sedan", "PoliceSedan", "Coupe", "PoliceInterceptor", "Van", "PoliceSupercar" }, cars.Select(c => c.name));
        Assert.Equal(Enumerable.Range(0, 9), cars.Select(c => c.index));
        Assert.Equal(new[] { "Hatchback", "PoliceHatchback" }, cars.Where(c => c.currentState == Car.GameState.Unlocked).Select(c => c.name));
        foreach (var setting in cars)
        {
            Car car = GameSettings.GetCarPrefab(setting.name);
            // Each prefab matches its setting's class and police flag, and has a siren only when
            // it is a police car.
            Assert.Equal((setting.carClass, setting.isPoliceCar, setting.isPoliceCar), (car.carClass, car.isPoliceCar, car.policeSiren != null));
            Assert.All(new Object[] { car.controller, car.policeAI, car.thiefAI, car.raceDriverAI, car.ntTestAI, car.health, car.mapMarker,
                car.photonView, car.carPhotonViewManager, car.agent, car.positionSensorTransform, car.rearViewCameraPoint }, Assert.NotNull);
            // Police cars carry two lights, others none.
            Assert.Equal(setting.isPoliceCar ? 2 : 0, car.policeLights?.Length ?? 0);
            Assert.Equal(LayerMask.NameToLayer("Vehicle"), car.gameObject.layer);
            Assert.InRange(car.controller.cachedRigidbody.mass, 1000, 1200);
        }

        PlayerPrefsObject.selectedCar("Sedan");
        PlayerPrefsObject.selectedPoliceCar("PoliceSedan");
        Assert.Equal("Sedan", GameSettings.GetSelectedCarSetting().name);
        Assert.Equal("Sedan", GameSettings.GetSelectedCarPrefab().name);
        Assert.Equal("PoliceSedan", GameSettings.GetSelectedPoliceCarPrefab().name);
        Assert.Equal("Sedan", GameSettings.GetNextLockCarSettings(true, true, 5000).name);
        // The lower-case name still finds the Sedan.
        Assert.Equal(Car.GameState.Unlocked, GameSettings.UnlockCar("sedan").currentState);

        // After a restart the unlock is kept, so the next locked car for these arguments becomes
        // PoliceSedan.
        Host.Start(path);
        Assert.Equal(Car.GameState.Unlocked, State("Sedan"));
        Assert.Equal(Car.GameState.Locked, State("Pickup"));
        Assert.Equal("PoliceSedan", GameSettings.GetNextLockCarSettings(true, true, 5000).name);
    }

    [Fact]
    public void Garage_ShowsMarks_UnlocksWithCredits_SelectGoesToMenu()
    {
        string path = Start();
        Do("garage Normal");
        // Eight carousel items appear; the Van is not among them.
        Assert.Equal(new[] { "Coupe", "Hatchback", "Pickup", "PoliceHatchback", "PoliceInterceptor", "PoliceSedan", "PoliceSupercar", "Sedan" },
            Object.FindObjectsOfType<GarageCarouselItem>().Select(i => i.name).OrderBy(n => n, StringComparer.Ordinal));
        Assert.All(Object.FindObjectsOfType<GarageCarouselItem>(), i => Assert.Equal("car_nothumb", i.GetComponent<Image>().sprite.name));
        Assert.Equal("Hatchback", Shown());
        Assert.Equal("Selected,Unlocked", Marks("Hatchback"));
        // With 5,000 credits the Pickup can be bought, the Sedan offers a video gift and the Coupe
        // a share gift.
        Assert.Equal("Locked,CanUnlock", Marks("Pickup"));
        Assert.Equal("Locked,VideoGift", Marks("Sedan"));
        Assert.Equal("Locked,ShareGift", Marks("Coupe"));
        Assert.Equal("Locked", Marks("PoliceSedan"));
        Credits(5000);

        Do("press Pickup");
        Assert.Equal("Pickup", Shown());
        Assert.Equal("Selected,Locked,CanUnlock", Marks("Pickup"));
        Assert.Equal("3,000", Object.FindObjectOfType<Garage>().carCredits.text);
        Assert.False(Object.FindObjectOfType<Garage>().selectButton.interactable);
        // Buying the Pickup for 3,000 leaves 5,000 − 3,000 = 2,000 and hides the unlock button.
        Do("press UnlockButton");
        Credits(2000);
        Assert.Equal("Selected,Unlocked", Marks("Pickup"));
        Assert.False(Active("UnlockButton"));
        // Select stores the Pickup as both selected and civil car, leaves the police choice empty
        // and goes to the menu.
        Do("press SelectButton");
        Assert.Equal(MenuScene.sceneName, SceneManager.GetActiveScene().name);
        Assert.Equal(("Pickup", "Pickup", ""), (PlayerPrefsObject.selectedCar(), PlayerPrefsObject.selectedCivilCar(), PlayerPrefsObject.selectedPoliceCar()));

        Host.Start(path);
        Assert.Equal(Car.GameState.Unlocked, State("Pickup"));
        Assert.Equal(2000, PlayerPrefsObject.credits());
    }

    [Fact]
    public void Garage_Cancel_PoliceTestCar_CivilPlay()
    {
        Start();
        Do("garage Normal", "press CancelButton");
        Assert.Equal(MenuScene.sceneName, SceneManager.GetActiveScene().name);

        // The Police garage lists only the four police cars, starting on PoliceHatchback, and
        // offers Play instead of Select.
        Do("garage Police play Police");
        Assert.Equal(new[] { "PoliceHatchback", "PoliceInterceptor", "PoliceSedan", "PoliceSupercar" }, Object.FindObjectsOfType<GarageCarouselItem>().Select(i => i.name).OrderBy(n => n));
        Assert.Equal("PoliceHatchback", Shown());
        Assert.True(Active("PlayButton") && !Active("SelectButton"));
        Do("press PoliceSedan");
        Host.Do("press TestCarButton");
        // The test car button switches to CarTest mode with the car being shown.
        Assert.Equal((AppConst.GameMode.CarTest, "PoliceSedan"), (GameScene.gameMode, GameScene.testCarSetting.name));

        // The game scenes are others' part: from here on only the garage's own results count.
        Host.Do("garage Civil play Thief");
        Assert.Equal("Hatchback", Shown());
        Assert.False(Active("PoliceHatchback"));
        Host.Do("press PlayButton");
        // Play in Thief mode clears the test car and stores the Hatchback as selected and civil
        // car.
        Assert.Equal((AppConst.GameMode.Thief, null), (GameScene.gameMode, GameScene.testCarSetting));
        Assert.Equal(("Hatchback", "Hatchback"), (PlayerPrefsObject.selectedCar(), PlayerPrefsObject.selectedCivilCar()));
    }

    [Fact]
    public void Garage_VideoGift_ShareToUnlock_RateUs()
    {
        Start();
        // Opening with "gift" shows the Sedan with its rewarded-video button.
        Do("garage Normal gift");
        Assert.Equal("Sedan", Shown());
        Assert.True(Active("GiftRewardedVideoButton"));

        // The gift button selects the Sedan and then becomes non-interactable.
        Do("garage Normal", "press GiftButton");
        Assert.Equal("Sedan", Shown());
        Assert.True(Item("Sedan").selected);
        Assert.False(Object.FindObjectOfType<Garage>().giftButton.interactable);

        // Sharing unlocks the Coupe, records the share time and leaves credits at 5,000.
        Do("press Coupe", "press ShareButton");
        Assert.Equal(Car.GameState.Unlocked, State("Coupe"));
        Assert.InRange(PlayerPrefsObject.lastShareGift(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
        Assert.Equal("Selected,Unlocked", Marks("Coupe"));
        Assert.Equal("Locked", Marks("PoliceInterceptor"));
        Credits(5000);

        Do("press RateUsButton");
        Assert.True(Active("RateUsPanel"));
        Do("press RateButton");
        // Rating pays 15,000, taking 5,000 to 20,000, and closes the panel.
        Credits(20000);
        Assert.False(Active("RateUsPanel"));
    }

    [Fact]
    public void DailyRewards_OncePerPeriod_Growing_UpToLimit_KeptInPrefs()
    {
        string path = Start();
        // Two presses pay only once, 500.
        Do("garage Normal", "press DailyRewardedVideoButton", "press DailyRewardedVideoButton");
        Credits(5500);
        // With hours at 0 every press can pay; ten presses add nine growing payments, 600 to 1,400
        // (9,000 in all), so one press adds nothing, leaving 14,500.
        Object.FindObjectOfType<DailyRewardedVideoButton>().hours = 0;
        for (int i = 0; i < 10; i++) Do("press DailyRewardedVideoButton");
        Credits(5500 + 600 + 700 + 800 + 900 + 1000 + 1100 + 1200 + 1300 + 1400);

        // The invite pays 4,000, giving 18,500, and the button then refuses a second press.
        Do("press FacebookDailyInviteButton");
        Credits(18500);
        Assert.Equal("not interactable: FacebookDailyInviteButton", Host.Do("press FacebookDailyInviteButton"));

        // After a restart both buttons are still blocked, so their last use is kept in prefs.
        Host.Start(path);
        Do("garage Normal");
        Credits(18500);
        Assert.False(Object.FindObjectOfType<DailyRewardedVideoButton>().button.interactable);
        Assert.False(Object.FindObjectOfType<FacebookDailyInviteButton>().button.interactable);
    }

    [Fact]
    public void DailyShareAndInvite_PaidOnlyOnceSent()
    {
        Start();
        Do("garage Normal");
        Object.FindObjectOfType<Garage>().fbDailyShareButton.gameObject.SetActive(true); // the garage hides it
        FB.ResetStandIn();
        FacebookManager.Login(loggedIn => { });
        // A cancelled answer pays nothing; once answered Done, share and invite together pay
        // 9,000, of which the invite's share is 4,000 as in the daily test.
        FB.answer = FB.Answer.Cancelled;
        Do("step 1", "press FacebookDailyShareButton", "press FacebookDailyInviteButton");
        Credits(5000);
        FB.answer = FB.Answer.Done;
        Do("press FacebookDailyShareButton", "press FacebookDailyInviteButton");
        Credits(14000);
        FB.ResetStandIn();
    }

    /// <summary>
    /// Arguments: civil and police filters, credits, skip count and an optional forced unlock mode.
    /// </summary>
    [Theory]
    [InlineData(true, true, 5000, 0, null, "Sedan")]
    [InlineData(true, false, 12000, 0, null, "Coupe")]
    [InlineData(false, true, 5000, 0, null, "PoliceSedan")]
    [InlineData(false, false, 0, 0, null, null)]
    [InlineData(true, true, 5000, 0, Mode.None, "PoliceSedan")]
    [InlineData(true, false, 5000, 0, Mode.RewardedVideo, "Sedan")]
    [InlineData(false, true, 5000, 0, Mode.ShareLink, "PoliceInterceptor")]
    public void NextLockedCar(bool civil, bool police, int credits, int skip, Mode? forced, string expected)
    {
        Start();
        Assert.Equal(expected, GameSettings.GetNextLockCarSettings(civil, police, credits, skip, forced)?.name);
    }

    /// <summary>
    /// Classes allowed for a car class at a level from 0 to 1, joined with commas.
    /// </summary>
    [Theory]
    [InlineData(Car.CarClass.A, 0.51f, "S")]
    [InlineData(Car.CarClass.A, 0.5f, "B,A")]
    [InlineData(Car.CarClass.A, 0.3f, "B")]
    [InlineData(Car.CarClass.A, 0.15f, "C")]
    [InlineData(Car.CarClass.B, 0.51f, "S")]
    [InlineData(Car.CarClass.B, 0.31f, "B,A")]
    [InlineData(Car.CarClass.B, 0.16f, "C,B")]
    [InlineData(Car.CarClass.B, 0.15f, "C")]
    [InlineData(Car.CarClass.C, 0.76f, "S")]
    [InlineData(Car.CarClass.C, 0.75f, "B,A")]
    [InlineData(Car.CarClass.C, 0.5f, "B")]
    [InlineData(Car.CarClass.C, 0.3f, "C,B")]
    [InlineData(Car.CarClass.C, 0.15f, "C")]
    [InlineData(Car.CarClass.S, 0f, "S")]
    public void AllowedCarClasses(Car.CarClass carClass, float level, string expected)
    {
        Assert.Equal(expected, string.Join(",", GameSettings.GetAllowedCarClasses(carClass, level)));
    }

    /// <summary>
    /// With 10 levels, start 3 gives 3/10 = 0.3; a win steps 0.4 up to 0.5, a loss down to 0.3;
    /// 0.95 won and 0.05 lost clamp to 1 and 0; friction goes from 1 to 2 and shape from 0.2 to 0.6
    /// with the level.
    /// </summary>
    [Theory]
    [InlineData(null, false, 10, 3, 0.3f)]
    [InlineData("0.4", true, 10, 3, 0.5f)]
    [InlineData("0.4", false, 10, 3, 0.3f)]
    [InlineData("0.95", true, 10, 3, 1f)]
    [InlineData("0.05", false, 10, 3, 0f)]
    public void Level_StepsAndClamps(string saved, bool won, int levels, int start, float expected)
    {
        var last = saved == null ? null : new GameSettings.GameLevel { level = saved, won = won };
        GameSettings.GetLevel(last, levels, start, 1f, 2f, 0.2f, 0.6f, out float level, out float friction, out float shape);
        Assert.Equal(expected, level, 4);
        Assert.Equal(1f + expected, friction, 4);
        Assert.Equal(0.2f + 0.4f * expected, shape, 4);
    }

    /// <summary>
    /// The Sedan cannot be bought with 5,000, so calling Unlock directly changes neither its state
    /// nor the credits.
    /// </summary>
    [Fact]
    public void Unlock_WithTooFewCredits_ChangesNothing()
    {
        Start();
        Do("garage Normal", "press Sedan");
        Assert.False(Active("UnlockButton"));
        Object.FindObjectOfType<Garage>().Unlock();
        Assert.Equal(Car.GameState.Locked, State("Sedan"));
        Credits(5000);
    }

    /// <summary>
    /// A stored selection of a locked car clears all three stored choices, the police one included,
    /// while the Sedan is still shown.
    /// </summary>
    [Fact]
    public void SelectedCarFoundLocked_IsCleared()
    {
        Start();
        PlayerPrefsObject.selectedCar("Sedan");
        PlayerPrefsObject.selectedCivilCar("Sedan");
        PlayerPrefsObject.selectedPoliceCar("PoliceHatchback");
        Do("garage Normal");
        Assert.Equal("Sedan", Shown());
        Assert.Equal(("", "", ""), (PlayerPrefsObject.selectedCar(), PlayerPrefsObject.selectedCivilCar(), PlayerPrefsObject.selectedPoliceCar()));
    }

    /// <summary>
    /// 3.9 hours after the last share the Coupe offers no share gift; after 4.1 hours it does.
    /// </summary>
    [Fact]
    public void Share_OnlyAfterFourHours()
    {
        string path = Start();
        PlayerPrefsObject.lastShareGift(DateTime.UtcNow.AddHours(-3.9));
        Do("garage Normal", "press Coupe");
        Assert.Equal("Selected,Locked", Marks("Coupe"));
        Assert.False(Active("ShareButton"));

        PlayerPrefsObject.lastShareGift(DateTime.UtcNow.AddHours(-4.1));
        Do("garage Normal", "press Coupe");
        Assert.Equal("Selected,Locked,ShareGift", Marks("Coupe"));
        Assert.True(Active("ShareButton"));
    }
}
