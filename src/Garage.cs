/*
 * Runs a car-selection garage. On load it reads the requested mode from AppConst.garageScene and
 * checks whether its own scene is the active one. As the active scene it shows the full garage
 * with carousel and unlock controls; loaded additively, it only displays a car and moves its touch
 * input onto the host scene's canvas. Car states, credits and gift counters live in GameSettings
 * and PlayerPrefsObject. SetControls recomputes the video and share gift candidates from current
 * credits, refreshes the carousel badges and toggles the buttons. Carousel clicks, unlocks, gift
 * callbacks and credit rewards all end in SetControls, so the UI follows the stored state. Start
 * relies on garageMode, loadSceneMode and carSettings, which Awake fills first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class Garage : MonoBehaviour
{

	public Transform spawnTransform;
	/// <summary>
	/// Objects deactivated when the garage is loaded additively; in the standalone garage they are
	/// left as they are.
	/// </summary>
	public GameObject[] objectToSwitchAboutMode;

	[Header("UI Settings")]
	[Space(5)]
	public Button selectButton;
	public Button playButton;
	public Button cancelButton;
	/// <summary>
	/// In additive mode the touchpad and input are reparented onto the host Canvas: the touchpad as
	/// first sibling (drawn behind), the input as last sibling (drawn on top).
	/// </summary>
	public ETCTouchPad touchpad;
	public ETCInput input;
    public GameObject eventSystem;
    public Button giftButton;
    public enum GarageMode { Normal, Civil, Police };

    [Header("Lock Panel")]
    [Space(5)]
    public Button testCarButton;
    public Button unlockButton;
    public AudioSource creditsSound;
    public CreditsText creditsText;
    public RewardedVideoButton giftRewardedVideoButton;
    /// <summary>
    /// A video gift car is offered only while the stored count of consecutive video-gifted cars is
    /// below this. A credit purchase or share unlock resets that count to 0.
    /// </summary>
    public int rewardedVideoGiftCarLimit = 99;
    public RewardedVideoButton creditsRewardedVideoButton;
	public Button giftShareButton;
	public FacebookDailyShareButton fbDailyShareButton;
    public Button giftLoginButton;
    public Button giftRateUsButton;
    public RateUsModal rateUsModal;
    public Text carCredits;
	public AudioSource unlockSound;
    public RectTransform carPricePanel;

    [Header("Cars")]
    [Space(5)]
	public GameObject[] cars;
    private GameObject selectedCarGameObject;
    private GameSettings.CarGameSetting selectedCarSetting;
	private GameSettings.CarGameSetting[] carSettings;
    private GameSettings.CarGameSetting rewardedVideoGiftCarSetting;
    /// <summary>
    /// True only when share links are enabled and more than hoursBetweenShares hours have passed
    /// since the stored last share gift; e.g. a share 3 h ago gives false, one 5 h ago gives true.
    /// </summary>
    private bool canShare
    {
        get
        {
            return ProjectData.fb_share_link_enable && (AppManager.now - PlayerPrefsObject.lastShareGift()).TotalHours > hoursBetweenShares;
        }
    }
    const int hoursBetweenShares = 4;
    private GameSettings.CarGameSetting shareGiftCarSetting;

    /// <summary>
    /// Derived in Awake, not taken from a load call: Single when this object's scene is the active
    /// scene, Additive otherwise. Most later branches test it.
    /// </summary>
    LoadSceneMode loadSceneMode;
	private AppConst.GameMode gameMode = AppConst.GameMode.None;
	private GarageMode garageMode;
	private bool play;

	[Header("Carousel")]
	[Space(5)]
	public ScrollRect carouselScrollRect;
	public GarageCarouselItem garageCarouselItemTemplate;

	/// <summary>
	/// Set by SetControls. It is false only when the selected car is itself the video gift car;
	/// Update mirrors it into giftButton.interactable.
	/// </summary>
	bool mustShowGiftButton;
	/// <summary>
	/// Built by InitCarousel in the same order as carSettings, so index i refers to the same car in
	/// both. It stays null unless the garage is the active scene.
	/// </summary>
	List<GarageCarouselItem> garageItems;

	void Awake()
	{
		// Stays off unless SetByLoadSceneMode finds the standalone mode, so an additive garage
		// leaves its event system inactive.
		eventSystem.SetActive(false);
		garageMode = AppConst.garageScene.garageMode;
		play = AppConst.garageScene.play;
		gameMode = AppConst.garageScene.gameMode;

		// The same play flag later makes SelectCar load the game scene instead of the menu, and
		// makes SelectButtonSetActive drive the visible button.
		GameObjectHelper.Activate(selectButton, !play);
		GameObjectHelper.Activate(playButton, play);

		// E.g. opened directly as the active scene gives Single; loaded on top of the menu gives
		// Additive.
		loadSceneMode = SceneManager.GetActiveScene() == gameObject.scene ? LoadSceneMode.Single : LoadSceneMode.Additive;
		SetByLoadSceneMode(loadSceneMode);

		// The template is only cloned by InitCarousel. The gift buttons stay hidden until
		// SetControls decides which one applies.
		GameObjectHelper.Activate(garageCarouselItemTemplate, false);
        GameObjectHelper.Activate(giftRewardedVideoButton, false);
		GameObjectHelper.Activate(giftShareButton, false);
		GameObjectHelper.Activate(fbDailyShareButton, false);
	}

    void Start()
    {
		// This local shadows the field of the same name; the field is only assigned through
		// SetCurrentSelectedCar below.
		GameSettings.CarGameSetting selectedCarSetting;

		// Priority: a car coming back from a test drive is reused; a gift request takes the video
		// gift candidate; otherwise the stored selection is used, replaced when it is missing or
		// does not match the Civil or Police mode.
		if (!AppConst.garageScene.fromTestCar)
		{
			selectedCarSetting = GameSettings.GetSelectedCarSetting();
			if (!AppConst.garageScene.toGift)
			{
				if (garageMode == GarageMode.Civil)
				{
					if (selectedCarSetting == null || selectedCarSetting.isPoliceCar)
					{
						selectedCarSetting = GameSettings.GetFirstCivilCarSetting();
					}
				}
				else if (garageMode == GarageMode.Police)
				{
					if (selectedCarSetting == null || !selectedCarSetting.isPoliceCar)
					{
						selectedCarSetting = GameSettings.GetFirstPoliceCarSetting();
					}
				}
				else
				{
					if (selectedCarSetting == null)
					{
                        if (loadSceneMode == LoadSceneMode.Single)
                        {
                            selectedCarSetting = GameSettings.GetFirstCarSetting();
                        }
                        else
                        {
                            selectedCarSetting = GameSettings.GetRandomCarSetting();
                        }
					}
				}
			}
			else
			{
				// Can yield null when the gift limit is reached or no candidate exists; the
				// fallback below then uses the stored selection.
				SetRewardedVideoCarSettings(PlayerPrefsObject.credits());

				selectedCarSetting = rewardedVideoGiftCarSetting;
			}         
		}
		else
		{
            selectedCarSetting = AppConst.garageScene.selectedCarSetting;
		}

		if (selectedCarSetting == null)
        {
            selectedCarSetting = GameSettings.GetSelectedCarSetting();
        }

        SetCurrentSelectedCar(selectedCarSetting.name);

		// Only the standalone garage builds the carousel and the unlock controls; the additive one
		// just displays the car.
		if (loadSceneMode == LoadSceneMode.Single)
        {
			InitCarousel();
			SetControls();
        }
    }

	/// <summary>
	/// While any gift candidate exists, the gift button's interactable state follows
	/// mustShowGiftButton; with no candidate it is disabled. The property is written only when it
	/// changes, and nothing is touched in additive mode.
	/// </summary>
	void Update()
	{
		if (loadSceneMode == LoadSceneMode.Single)
		{
            if (rewardedVideoGiftCarSetting != null || shareGiftCarSetting != null)
            {
                if (mustShowGiftButton && !giftButton.interactable)
                {
                    giftButton.interactable = true;
                }
                else if (!mustShowGiftButton && giftButton.interactable)
                {
                    giftButton.interactable = false;
                }
            }
            else if (!mustShowGiftButton || (rewardedVideoGiftCarSetting == null && shareGiftCarSetting == null))
            {
                if (giftButton.interactable)
                {
                    giftButton.interactable = false;
                }
            }
		}
	}

	void SpawnCar(Transform carTr)
	{
		// Keeps x and z from spawnTransform but forces y to 0; e.g. a spawn at (2, 1.5, -3) places
		// the car at (2, 0, -3).
		carTr.position = spawnTransform.position - new Vector3(0, spawnTransform.position.y, 0);
		carTr.rotation = spawnTransform.rotation;
	}

	public void SelectCar()
	{
		// The name is stored as the general choice and also as the police or civil choice, which a
		// later Civil or Police garage reads back in Start.
		PlayerPrefsObject.selectedCar(selectedCarSetting.name);
		var carName = selectedCarSetting.name;
		if (selectedCarSetting.isPoliceCar)
		{
			PlayerPrefsObject.selectedPoliceCar(carName);
		}
		else
		{
			PlayerPrefsObject.selectedCivilCar(carName);
		}

		if (play)
		{
			GameScene.LoadSceneAsync(gameMode);
		}
		else
		{
			MenuScene.LoadSceneAsync();
		}
	}

	public void Cancel()
	{
		MenuScene.LoadSceneAsync();
	}

	/// <summary>
	/// Additive: hides the mode objects and moves the controls onto the first Canvas Unity finds,
	/// if any. Single: filters selectable cars by garageMode into carSettings, and this array's
	/// order defines the carousel.
	/// </summary>
	void SetByLoadSceneMode(LoadSceneMode mode)
	{
		if (mode == LoadSceneMode.Additive)
		{
			foreach (var obj in objectToSwitchAboutMode)
			{
				if (obj.activeSelf)
				{
					obj.SetActive(false);
				}
			}

			var mainCanvas = FindObjectOfType<Canvas>();
			if (mainCanvas != null)
			{
                eventSystem.SetActive(false);

				touchpad.transform.SetParent(mainCanvas.transform);
				touchpad.transform.SetAsFirstSibling();

				input.transform.SetParent(mainCanvas.transform);
				input.transform.SetAsLastSibling();
			}
		}
        else
        if (mode == LoadSceneMode.Single)
		{
			if (garageMode == GarageMode.Civil)
			{
				carSettings = GameSettings.GetCarSettings().Where(cs => !cs.isPoliceCar && cs.selectable).ToArray();
			}
			else if (garageMode == GarageMode.Police)
			{
				carSettings = GameSettings.GetCarSettings().Where(cs => cs.isPoliceCar && cs.selectable).ToArray();
			}
			else
			{
				carSettings = GameSettings.GetCarSettings().Where(cs => cs.selectable).ToArray();
			}

            eventSystem.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the previously shown car, then looks up the setting and the prefab by name. The name
	/// must match a GameObject in cars, because First throws otherwise.
	/// </summary>
	void SetCurrentSelectedCar(string prefabName)
    {
        if (selectedCarGameObject != null)
        {
            GameObjectHelper.Activate(selectedCarGameObject, false);
            selectedCarGameObject = null;
            selectedCarSetting = null;
        }

		selectedCarSetting = GameSettings.GetCarSetting(prefabName);
		selectedCarGameObject = cars.First(c => c.name == prefabName);
		SpawnCar(selectedCarGameObject.transform);

		GameObjectHelper.Activate(selectedCarGameObject, true);

        if (loadSceneMode == LoadSceneMode.Single)
        {
			// Releases assets no longer referenced after the switch; skipped when running inside
			// another scene.
			Resources.UnloadUnusedAssets();
        }
    }

	/// <summary>
	/// Works only for a locked car the player can afford. Credits are deducted only if UnlockCar
	/// reports the car Unlocked; e.g. 20,000 credits and a 15,000 car leave 5,000. AddCredits then
	/// refreshes the controls.
	/// </summary>
	public void Unlock()
    {
		bool isLocked = selectedCarSetting.currentState == Car.GameState.Locked;
		if (isLocked)
		{
			int credits = PlayerPrefsObject.credits();
			if (credits >= selectedCarSetting.credits)
			{
				selectedCarSetting = GameSettings.UnlockCar(selectedCarSetting.name);
				if (selectedCarSetting.currentState == Car.GameState.Unlocked)
				{
					AddCredits(-selectedCarSetting.credits);

					if (!unlockSound.isPlaying)
					{
						// Delayed by one second, after the credits sound that AddCredits starts.
						unlockSound.PlayDelayed(1.0f);
					}

					// Any paid unlock restarts the consecutive video-gift count.
					PlayerPrefsObject.rewardedVideoGiftCarCnt(0);
				}
			}
		}
    }

	/// <summary>
	/// Unlocks the selected car without spending credits. A video gift increments the consecutive
	/// count; a share gift resets it to 0. The controls are refreshed only when the unlock
	/// succeeded.
	/// </summary>
	void UnlockByGifts(bool isRewardedVideo)
    {
		bool isLocked = selectedCarSetting.currentState == Car.GameState.Locked;
		if (isLocked)
		{			
			selectedCarSetting = GameSettings.UnlockCar(selectedCarSetting.name);
			if (selectedCarSetting.currentState == Car.GameState.Unlocked)
			{
				if (!unlockSound.isPlaying)
				{
					unlockSound.Play();
				}

				if (isRewardedVideo)
				{
					var giftCarCnt = PlayerPrefsObject.rewardedVideoGiftCarCnt();
					PlayerPrefsObject.rewardedVideoGiftCarCnt(giftCarCnt + 1);
				}
				else
				{
					PlayerPrefsObject.rewardedVideoGiftCarCnt(0);
				}

				SetControls();
			}
		}
    }

    /// <summary>
    /// Negative values spend credits. The stored total is rewritten, the text and sound are
    /// updated, and SetControls reruns so affordability badges follow the new balance.
    /// </summary>
    public void AddCredits(int value)
    {
        Debug.Log("添加金币");
        PlayerPrefsObject.credits(PlayerPrefsObject.credits() + value);
        creditsText.UpdateCredits();
        if (!creditsSound.isPlaying)
        {
            creditsSound.Play();
        }
        SetControls();
    }

	public void TestCar_OnClick()
	{
		GameScene.LoadSceneAsync(AppConst.GameMode.CarTest, selectedCarSetting);
	}

	/// <summary>
	/// Recomputes both gift candidates and the carousel badges, then hides the unlock and gift
	/// buttons before deciding. A locked car shows the unlock button if affordable; otherwise it
	/// may show one gift button. The price panel and test button appear only for locked cars, and
	/// select or play is enabled only for unlocked ones.
	/// </summary>
	public void SetControls()
	{
        int currCredits = PlayerPrefsObject.credits();
        SetRewardedVideoCarSettings(currCredits);
        SetShareGiftCarSettings(currCredits);
		UpdateGarageCarouselItem();

        bool isLocked = selectedCarSetting.currentState == Car.GameState.Locked;
        mustShowGiftButton = rewardedVideoGiftCarSetting == null || rewardedVideoGiftCarSetting.name != selectedCarSetting.name;

        GameObjectHelper.Activate(unlockButton, false);
        GameObjectHelper.Activate(giftRewardedVideoButton, false);
		GameObjectHelper.Activate(giftShareButton, false);
        rateUsModal.Close();

        // The rate-us gift is offered only when enabled in ProjectData and not yet completed.
        if (!ProjectData.enabled_rewarded_rate_us || PlayerPrefsObject.rateUsDone())
        {
            GameObjectHelper.Activate(giftRateUsButton, false);
        }
        else
        {
            GameObjectHelper.Activate(giftRateUsButton, true);
        }

        if (isLocked)
        {
            if (currCredits >= selectedCarSetting.credits)
            {
                GameObjectHelper.Activate(unlockButton, true);
            }
            else
            {
                // The video button requires the selected car to be the video candidate, with
                // either forced RewardedVideo mode or no sharing available. E.g. with a ShareLink
                // car and canShare true, the video button stays hidden and the share test runs
                // instead.
                if (!mustShowGiftButton && (selectedCarSetting.forcedUnlockMode == GameSettings.ForcedUnlockMode.RewardedVideo || !canShare))
                {
                    GameObjectHelper.Activate(giftRewardedVideoButton, true);
                }
                else if (shareGiftCarSetting != null && shareGiftCarSetting.name == selectedCarSetting.name && selectedCarSetting.forcedUnlockMode == GameSettings.ForcedUnlockMode.ShareLink && canShare)
                {
                    GameObjectHelper.Activate(giftShareButton, true);
                }
            }
        }

		if (isLocked)
		{
			// Uses the thousands separators of LocalizationHelper.cultureInfo; e.g. 15000 becomes
			// "15,000" under an English culture.
			carCredits.text = string.Format("{0}", selectedCarSetting.credits.ToString("N0", LocalizationHelper.cultureInfo));
			testCarButton.interactable = true;
			GameObjectHelper.Activate(carPricePanel, true);

            SelectButtonSetActive(false);
		}
		else
		{
			testCarButton.interactable = false;
			GameObjectHelper.Activate(carPricePanel, false);

            SelectButtonSetActive(true);
		}
	}

    /// <summary>
    /// Only the button made visible in Awake, chosen by play, is changed.
    /// </summary>
    void SelectButtonSetActive(bool value)
    {
		if (!play)
		{
			selectButton.interactable = value;
		}
		else
		{
			playButton.interactable = value;
		}
	}

	/// <summary>
	/// Several buttons may report here, so only events from giftRewardedVideoButton are handled,
	/// and only a successful view unlocks.
	/// </summary>
	public void OnGiftRewardedVideoButtonEvent(RewardedVideoButton button, bool success)
    {
        if (button != giftRewardedVideoButton)
        {
            return;
        }

		if (success)
		{
            UnlockByGifts(true);
		}
    }

    /// <summary>
    /// Cleared first, so it stays null once the consecutive-gift limit is reached or GameSettings
    /// has no candidate. Only the two boolean arguments differ by gameMode.
    /// </summary>
    public void SetRewardedVideoCarSettings(int currCredits)
    {
        rewardedVideoGiftCarSetting = null;       

        if (PlayerPrefsObject.rewardedVideoGiftCarCnt() < rewardedVideoGiftCarLimit)
        {
            if (gameMode == AppConst.GameMode.Police)
            {
                rewardedVideoGiftCarSetting = GameSettings.GetNextLockCarSettings(false, true, currCredits);
            }
            else if (gameMode == AppConst.GameMode.Cops)
            {
                rewardedVideoGiftCarSetting = GameSettings.GetNextLockCarSettings(true, false, currCredits);
            }
            else
            {
                rewardedVideoGiftCarSetting = GameSettings.GetNextLockCarSettings(true, true, currCredits);
            }
        }
    }

    /// <summary>
    /// Looks for a locked car whose forced unlock mode is ShareLink, only while canShare holds.
    /// Otherwise it calls AppManager.RefreshNow without a callback.
    /// </summary>
    public void SetShareGiftCarSettings(int currCredits)
    {
        shareGiftCarSetting = null;

        if (canShare)
        {
            if (gameMode == AppConst.GameMode.Police)
            {
                shareGiftCarSetting = GameSettings.GetNextLockCarSettings(false, true, currCredits, 0, GameSettings.ForcedUnlockMode.ShareLink);
            }
            else if (gameMode == AppConst.GameMode.Cops)
            {
                shareGiftCarSetting = GameSettings.GetNextLockCarSettings(true, false, currCredits, 0, GameSettings.ForcedUnlockMode.ShareLink);
            }
            else
            {
                shareGiftCarSetting = GameSettings.GetNextLockCarSettings(true, true, currCredits, 0, GameSettings.ForcedUnlockMode.ShareLink);
            }
        }
        else 
        {
            AppManager.RefreshNow(null);
        }
    }

    public void OnRateUs()
    {
        // Fixed reward; AddCredits already refreshes the controls before the explicit SetControls
        // call.
        int reward = 15000;

		AddCredits(reward);

		SetControls();
    }

	void OnRateUsCalled(bool success)
	{		
		if (success)
		{
			// Granted only when the rate-us flow reports success.
			int reward = 5000;

			AddCredits(reward);

			SetControls();
		}
	}

    public void FacebookLogin()
    {
    }

	public void FBDailyShareLink_ScheduledRewardButton_OnSucceed(ScheduledRewardButton button, int reward)
	{
		// The amount comes from the scheduled reward button.
		AddCredits(reward);
	}

	public void FBDailyInviteLink_ScheduledRewardButton_OnSucceed(ScheduledRewardButton button, int reward)
	{
		AddCredits(reward);
	}

	public void DailyRewardedVideoButton_OnSucceed(ScheduledRewardButton button, int reward)
	{
		AddCredits(reward);
        // Re-enables the reporting button after the reward is granted.
        button.button.interactable = true;
    }

	public void OnCreditsRewardedVideoButtonEvent(RewardedVideoButton button, bool success)
    {
        if (button != creditsRewardedVideoButton)
        {
            return;
        }

		if (success)
		{
			// Amount set in GameSettings, not by the button.
			int reward = GameSettings.creditsByRewardedVideo;

			AddCredits(reward);
		}
    }

	/// <summary>
	/// Jumps to the video gift car: shows it, moves the carousel marker, scrolls to its item and
	/// refreshes controls. Nothing happens when there is no candidate.
	/// </summary>
	public void OnClickGiftButton()
	{
        if (rewardedVideoGiftCarSetting != null)
        {
			SetCurrentSelectedCar(rewardedVideoGiftCarSetting.name);

			var selectedItem = SetSelectedGarageCarouselItem(rewardedVideoGiftCarSetting.name);
			carouselScrollRect.horizontalNormalizedPosition = selectedItem.normalizedPosition;

        	SetControls();
       } 
	}

	#region Carousel

    /// <summary>
    /// One item per carSettings entry is placed left to right at index * width, and the content is
    /// sized to fit; e.g. 10 cars at width 200 give a 2000-wide content.
    /// </summary>
    public void InitCarousel()
    {
		garageItems = new List<GarageCarouselItem>();

		// Thumbnails are matched to car names case-insensitively. A sprite named car_nothumb must
		// exist, since First throws when the fallback is missing.
		var carsThumbsSprites = Resources.LoadAll<Sprite>("Game/GarageCarsThumbs");

		var rt = carouselScrollRect.content;

		int index = 0;
		float width = garageCarouselItemTemplate.width;
		float totalWidth = carSettings.Length * width;

		rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, totalWidth);

		for (int i = 0; i < carSettings.Length; i++)
		{
			var garageCarouselItem = GameObject.Instantiate(garageCarouselItemTemplate);
			garageCarouselItem.transform.SetParent(rt, false);
			garageCarouselItem.rectTransform().anchoredPosition = new Vector2(index * width, 0);
			garageCarouselItem.gameObject.SetActive(true);

			Sprite thumbSprite;

			thumbSprite = carsThumbsSprites.FirstOrDefault(s => s.name.ToLower() == carSettings[i].name.ToLower());

			if (!thumbSprite)
			{
				thumbSprite = carsThumbsSprites.First(s => s.name.ToLower() == "car_nothumb");
			}

			garageCarouselItem.name = carSettings[i].name;
			garageCarouselItem.GetComponent<Image>().sprite = thumbSprite;

			// Centers the item in the viewport and normalizes by the scrollable range. E.g.
			// viewport 600, width 200, total 2000: item 4 gives 800 - 300 + 100 = 600, and 600 /
			// 1400 ≈ 0.43; item 0 gives -200, clamped to 0.
			garageCarouselItem.position = (index * width) - carouselScrollRect.rectTransform().rect.width * 0.5f;
			garageCarouselItem.position += width * 0.5f;
			garageCarouselItem.normalizedPosition = Mathf.Clamp01(garageCarouselItem.position / (totalWidth - carouselScrollRect.rectTransform().rect.width));

			// The captured item is declared inside the loop, so each listener selects its own car.
			// Order: show the car, clear the old marker, mark this item, refresh.
			garageCarouselItem.onClick.AddListener(() =>
			{
				SetCurrentSelectedCar(garageCarouselItem.name);
				UnselectGarageCarouselItem();
				garageCarouselItem.selected = true;
				SetControls();
			});

			// Marks the car chosen in Start.
			if (selectedCarSetting.name == carSettings[i].name)
			{
				garageCarouselItem.selected = true;
			}

			garageItems.Add(garageCarouselItem);

			index++;
		}

		// scroll to center
		carouselScrollRect.horizontalNormalizedPosition = GetSelectedGarageCarouselItem().normalizedPosition;
	}

	/// <summary>
	/// Case-insensitive lookup. It returns null and leaves the marker unchanged when no item
	/// matches.
	/// </summary>
	GarageCarouselItem SetSelectedGarageCarouselItem(string prefabName)
	{
		var garageCarouselItem = garageItems.FirstOrDefault(i => i.name.ToLower() == prefabName.ToLower());

		if (garageCarouselItem)
		{
			UnselectGarageCarouselItem();
			garageCarouselItem.selected = true;
		}

		return garageCarouselItem;
	}

	/// <summary>
	/// Falls back to marking the first item, so garageItems must not be empty.
	/// </summary>
	GarageCarouselItem GetSelectedGarageCarouselItem()
	{
		var garageCarouselItem = garageItems.FirstOrDefault(i => i.selected);

		if (!garageCarouselItem)
		{
			garageCarouselItem = garageItems[0];
			garageCarouselItem.selected = true;
		}

		return garageCarouselItem;
	}

	/// <summary>
	/// Clears only the first marked item it finds.
	/// </summary>
	void UnselectGarageCarouselItem()
	{
		var garageCarouselItem = garageItems.FirstOrDefault(i => i.selected);
		if (garageCarouselItem)
		{
			garageCarouselItem.selected = false;
		}
	}

	/// <summary>
	/// Per item it computes state, affordability and gift flags with the same tests SetControls
	/// uses. It relies on garageItems[i] matching carSettings[i], and does nothing before
	/// InitCarousel.
	/// </summary>
	void UpdateGarageCarouselItem()
	{
		if (garageItems == null)
			return;

		int currCredits = PlayerPrefsObject.credits();
		bool shareGiftCarSeen = false;

		for (int i = 0; i < garageItems.Count; i++)
		{
			var state = carSettings[i].currentState;
			var canUnlock = carSettings[i].credits <= currCredits;

			var isVideoGift = rewardedVideoGiftCarSetting != null && 
							  carSettings[i].name == rewardedVideoGiftCarSetting.name && 
							  (carSettings[i].forcedUnlockMode == GameSettings.ForcedUnlockMode.RewardedVideo || !canShare);

			var isShareGift = shareGiftCarSetting != null && 
							  carSettings[i].name == shareGiftCarSetting.name && 
							  carSettings[i].forcedUnlockMode == GameSettings.ForcedUnlockMode.ShareLink && 
							  canShare;

			// Once the share gift car is reached, the video badge is suppressed on that item and
			// every later one, so it only shows on items before it.
			if (isShareGift && !shareGiftCarSeen)
			{
				shareGiftCarSeen = true;
			}

			// se o carro selecionado próprio for bloqueado, então volto a selecionar outro carro
			if (PlayerPrefsObject.selectedCar() == carSettings[i].name && state == Car.GameState.Locked)
			{
				PlayerPrefsObject.selectedCar(string.Empty);
				PlayerPrefsObject.selectedCivilCar(string.Empty);
				PlayerPrefsObject.selectedPoliceCar(string.Empty);
			}

			garageItems[i].SetIndicators(state, canUnlock, isVideoGift && !shareGiftCarSeen, isShareGift);
		}
	}

	/// <summary>
	/// Counts from the end: cnt 1 scrolls to the last item, so cnt must be between 1 and the item
	/// count.
	/// </summary>
	public void SlideCarouselToIndexFromBack(int cnt)
	{
		carouselScrollRect.horizontalNormalizedPosition = garageItems[garageItems.Count - cnt].normalizedPosition;
	}
	#endregion

	/// <summary>
	/// The button is disabled inside the callback. On a completed, non-cancelled share the time is
	/// refreshed, stored as lastShareGift (which keeps canShare false for four hours) and the car
	/// is gift-unlocked; a failure or cancellation re-enables the button.
	/// </summary>
	public void ShareToUnlock()
	{
		FacebookManager.ShareLink(ProjectData.fb_share_link_url, result =>
		{
			giftShareButton.interactable = false;

			if (result.success && !result.cancelled) 
            {
                AppManager.RefreshNow(()=> 
                {
					PlayerPrefsObject.lastShareGift(AppManager.now);
					UnlockByGifts(false);
				});
			} 
            else 
            {
				giftShareButton.interactable = true;
			}
		});
	}
}
