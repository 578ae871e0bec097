/*
 * UI panel for the active challenge that shows its title, number, reward, price and best times,
 * and starts play from its buttons. The credits button deducts the leveled price and starts
 * Compete. A successful rewarded video and the play button start Compete without a charge, and the
 * practice button starts Practice. Every start goes through PlayChallenge, which asks the manager
 * to play and hides the panel without fading. Init must run before Show or Hide, because both use
 * the stored manager and Fade.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ChallengePanel : MonoBehaviour {
    public Button creditsButton;
    public Button practiceButton;
    public Text rewardText;
    public Text priceText;
    public RewardedVideoButton rewardedVideoButton;

    public ChallengeManager challengeManager { get; private set; }

    [Space(10f)]
    public Text titleText;
    public Text numberText;

    [Space(10f)]
    public Text bestLapTimeText;
    public Text bestRaceTimeText;

    Fade fade;

    /// <summary>
    /// True when the stored credits reach the active challenge's leveled price, and false with no
    /// active challenge. For example, 900 credits against a price of 1000 gives false and disables
    /// the credits button.
    /// </summary>
    public bool hasCredits
    {
        get {
            if (challengeManager.active) {
                int credits = PlayerPrefsObject.credits();
                return(credits >= challengeManager.active.leveledPrice);
            }
            return false;
        }
    }

    public void Init(ChallengeManager challengeManager) {
        this.challengeManager = challengeManager;

        this.fade = GetComponent<Fade>();
    }

    public void Hide(bool fading = false) {
        // Interactivity is refreshed on every Show and Hide so that it follows the current credit
        // balance.
        creditsButton.interactable = hasCredits;
        if (fading) {
            fade.FadeOut();
        }
        else
        {
            GameObjectHelper.Activate(this, false);
        }
    }

    public void Show(bool fading = false) {
        creditsButton.interactable = hasCredits;

        if(fading)
        {
            fade.FadeIn(false);
        }else
        {
            GameObjectHelper.Activate(this, true);
        }

        // PreparePanel computes leveledReward and leveledPrice, so it has to run before they are
        // read.
        challengeManager.active.PreparePanel();
        rewardText.text  = challengeManager.active.leveledReward.ToString("N0", LocalizationHelper.cultureInfo);
        priceText.text = challengeManager.active.leveledPrice.ToString("N0", LocalizationHelper.cultureInfo);

        // Race records are read by index whatever the challenge type.
        SetChallengeRacePanel();

        if (challengeManager.active.type == Challenge.ChallengeType.Race)
        {
            // The index is zero-based, so index 2 shows as "03" in the title and "3/N" in the
            // number text.
            titleText.text = LocalizationHelper.GetTermTranslation("CHALLENGE_RACE", Localize.TermModification.ToTitle, (challengeManager.active.index + 1).ToString("D2"));
            numberText.text = string.Format("{0}/{1}", challengeManager.active.index + 1, challengeManager.challengeRaceCount);
        }
        else
        {
            titleText.text = string.Empty;
            numberText.text = string.Empty;
        }
    }

    public void ExitButton_OnClick() {
        challengeManager.Exit();
        Hide(true);
    }

    void DiscountCredits(int value) {
        AddCredits(-value);
    }

    public void AddCredits(int value) {
        string obs = string.Format("{0}, {1}", LocalizationHelper.GetTermTranslation("CHALLENGE", Localize.TermModification.ToUpperFirst), value);
        // Negative values get the negative colour; DiscountCredits passes the price negated, so
        // price 1000 arrives as -1000.
        challengeManager.gameplay.SetCredits(value, obs, value < 0 ? challengeManager.gameplay.creditsNegativeColor : challengeManager.gameplay.creditsPositiveColor, true);
    }

    public void CreditsButton_OnClick() {
        if (!challengeManager.active)
            return;

        if (!hasCredits)
            return;

        // The price is charged before the challenge starts.
        DiscountCredits(challengeManager.active.leveledPrice);
        PlayChallenge(Challenge.ChallengePlayMode.Compete);
    }

    public void OnRewardedVideoButtonEvent(RewardedVideoButton button, bool success) {
        if (button != rewardedVideoButton || !success)
            return;

        PlayChallenge(Challenge.ChallengePlayMode.Compete);

        AdManager.LoadInterstitial();
    }

    public void PlayButton_OnClick() {
        PlayChallenge(Challenge.ChallengePlayMode.Compete);
    }

    public void PracticeButton_OnClick() {
        PlayChallenge(Challenge.ChallengePlayMode.Practice);
    }

    void PlayChallenge(Challenge.ChallengePlayMode playMode) {
        if (!challengeManager.active)
            return;

        challengeManager.Play(playMode);
        Hide();
    }

    public void ShowAd() {
        AdManager.ShowInterstitial();
    }

    void SetChallengeRacePanel() {
        float bestLapTime = ChallengeRace.historicBestLapTime(challengeManager.active.index);
        // The {1}{0} order places the localized initial before the formatted time; the best race
        // time on the next lines is formatted the same way.
        bestLapTimeText.text = string.Format("{1}{0}", bestLapTime.GetFormattedTimeInMinutes(), LocalizationHelper.GetTermTranslation("LAP_INITIAL", Localize.TermModification.ToUpper));

        float bestRaceTime = ChallengeRace.historicBestRaceTime(challengeManager.active.index);
        bestRaceTimeText.text = string.Format("{1}{0}", bestRaceTime.GetFormattedTimeInMinutes(), LocalizationHelper.GetTermTranslation("RACE_INITIAL", Localize.TermModification.ToUpper));
    }

    public void ShowChallengeRaceLeaderboards()
    {
        if (challengeManager.active.type == Challenge.ChallengeType.Race)
        {
            int index = challengeManager.active.index;
            // Leaderboards are shown only for race challenges, keyed by their index.
            LeaderboardsHelper.GameServicesTryShowLeaderboards_ChallengeRaceBestLap(index);
        }
    }
}
