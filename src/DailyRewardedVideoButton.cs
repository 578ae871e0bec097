/// <summary>
/// A scheduled reward button configured from the daily rewarded video settings, where a press
/// records the claim straight away.
/// </summary>
public class DailyRewardedVideoButton : ScheduledRewardButton
{
    /// <summary>
    /// The four values are assigned before base.Start() so the base start logic runs with them.
    /// </summary>
    protected override void Start()
    {
        startReward = GameSettings.dailyRewardedVideoStartReward;
        increment = GameSettings.dailyRewardedVideoIncrement;
        limit = GameSettings.dailyRewardedVideoLimit;
        hours = GameSettings.dailyRewardedVideoHours;
        base.Start();
    }

    public void ShowRewardedVideo()
    {
        Save();
    }

    /// <summary>
    /// A successful video records the claim; otherwise the button is re-enabled for another try.
    /// </summary>
    void OnRewardedVideoComplete(bool success)
    {
        if (success)
        {
            Save();
        }
        else
        {
            button.interactable = true;
        }
    }
}
