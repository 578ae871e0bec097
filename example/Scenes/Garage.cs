// The garage scene: a display copy of every car, the spawn point, the carousel and its item
// template, the lock panel, the gift, share and daily reward buttons and the credits, wired to Garage.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void Garage()
    {
        new GameObject("Bootstrapper", typeof(Bootstrapper));
        var garage = new GameObject("Garage").AddComponent<Garage>();
        garage.spawnTransform = Host.Child(garage.transform, "Spawn").transform;
        garage.spawnTransform.position = new Vector3(0, 0.5f, 0);

        // The cars on show, one per prefab, hidden until chosen; Garage finds them by name.
        Transform cars = new GameObject("Cars").transform;
        Car[] prefabs = Resources.LoadAll<Car>("Game/Cars");
        garage.cars = new GameObject[prefabs.Length];
        for (int i = 0; i < prefabs.Length; i++)
        {
            garage.cars[i] = Object.Instantiate(prefabs[i].gameObject, cars);
            garage.cars[i].name = prefabs[i].name;
            garage.cars[i].SetActive(false);
        }

        Transform canvas = new GameObject("GarageCanvas", typeof(RectTransform), typeof(Canvas)).transform;
        garage.creditsText = Host.Child(canvas, "CreditsText", typeof(CreditsText)).GetComponent<CreditsText>();
        garage.selectButton = GarageButton(canvas, "SelectButton", garage.SelectCar);
        garage.playButton = GarageButton(canvas, "PlayButton", garage.SelectCar);
        garage.cancelButton = GarageButton(canvas, "CancelButton", garage.Cancel);
        garage.giftButton = GarageButton(canvas, "GiftButton", garage.OnClickGiftButton);

        // The carousel: an 800 wide view whose content gets a copy of the item template per car.
        var carousel = Host.Child(canvas, "Carousel", typeof(RectTransform), typeof(ScrollRect)).GetComponent<ScrollRect>();
        carousel.rectTransform().sizeDelta = new Vector2(800, 150);
        carousel.content = Host.Child(carousel.transform, "Content", typeof(RectTransform)).GetComponent<RectTransform>();
        garage.carouselScrollRect = carousel;
        var item = Host.Child(carousel.transform, "CarItem", typeof(Image), typeof(GarageCarouselItem)).GetComponent<GarageCarouselItem>();
        item.rectTransform().sizeDelta = new Vector2(200, 150);
        item.selectedMarker = Marker(item, "Selected");
        item.locked = Marker(item, "Locked");
        item.canUnlock = Marker(item, "CanUnlock");
        item.reward = Marker(item, "VideoGift");
        item.share = Marker(item, "ShareGift");
        item.selectable = Marker(item, "Unlocked");
        garage.garageCarouselItemTemplate = item;

        // The lock panel: price, unlock, test drive, and the video and share gifts.
        garage.carPricePanel = Host.Child(canvas, "CarPricePanel", typeof(RectTransform)).GetComponent<RectTransform>();
        garage.carCredits = Host.Child(garage.carPricePanel, "CarCredits", typeof(Text)).GetComponent<Text>();
        garage.unlockButton = GarageButton(canvas, "UnlockButton", garage.Unlock);
        garage.testCarButton = GarageButton(canvas, "TestCarButton", garage.TestCar_OnClick);
        garage.giftShareButton = GarageButton(canvas, "ShareButton", garage.ShareToUnlock);
        garage.giftRewardedVideoButton = VideoButton(canvas, "GiftRewardedVideoButton", garage.OnGiftRewardedVideoButtonEvent);
        garage.creditsRewardedVideoButton = VideoButton(canvas, "CreditsRewardedVideoButton", garage.OnCreditsRewardedVideoButtonEvent);

        // Daily rewards, paid into the garage's credits.
        var video = Daily<DailyRewardedVideoButton>(canvas, "DailyRewardedVideoButton", garage.DailyRewardedVideoButton_OnSucceed);
        video.button.onClick.AddListener(video.ShowRewardedVideo);
        var share = Daily<FacebookDailyShareButton>(canvas, "FacebookDailyShareButton", garage.FBDailyShareLink_ScheduledRewardButton_OnSucceed);
        share.ppKeyLastPostId = "fbDailyShareLastPostId";
        share.button.onClick.AddListener(share.SharePlayStoreLink);
        garage.fbDailyShareButton = share;
        var invite = Daily<FacebookDailyInviteButton>(canvas, "FacebookDailyInviteButton", garage.FBDailyInviteLink_ScheduledRewardButton_OnSucceed);
        invite.button.onClick.AddListener(invite.InviteFriends);

        // Rate us: the gift button opens the dialog, whose rate button pays the reward.
        garage.rateUsModal = Host.Child(canvas, "RateUsPanel", typeof(RateUsModal)).GetComponent<RateUsModal>();
        GarageButton(garage.rateUsModal.transform, "RateButton", garage.OnRateUs);
        GarageButton(garage.rateUsModal.transform, "CloseRateUsButton", garage.rateUsModal.Close);
        garage.giftRateUsButton = GarageButton(canvas, "RateUsButton", () => garage.rateUsModal.gameObject.SetActive(true));
        Host.Fill(garage);
    }

    static Button GarageButton(Transform parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        var button = Host.Child(parent, name, typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    // A mark on a carousel item, with a label so the screen shows it.
    static Image Marker(GarageCarouselItem item, string name)
    {
        var marker = Host.Child(item.transform, name, typeof(Image)).GetComponent<Image>();
        Host.Child(marker.transform, "Label", typeof(Text)).GetComponent<Text>().text = name;
        return marker;
    }

    static RewardedVideoButton VideoButton(Transform parent, string name, UnityEngine.Events.UnityAction<RewardedVideoButton, bool> onEvent)
    {
        var button = Host.Child(parent, name, typeof(RewardedVideoButton)).GetComponent<RewardedVideoButton>();
        button.onRewardedVideoEvent.AddListener(onEvent);
        return button;
    }

    static T Daily<T>(Transform parent, string name, UnityEngine.Events.UnityAction<ScheduledRewardButton, int> onSucceed) where T : ScheduledRewardButton
    {
        var daily = Host.Child(parent, name, typeof(Button), typeof(T)).GetComponent<T>();
        daily.button = daily.GetComponent<Button>();
        daily.onSucceed.AddListener(onSucceed);
        return daily;
    }
}
