public class FacebookDailyInviteButton : ScheduledRewardButton
{
    protected override void Start()
    {
        startReward = GameSettings.fbDailyInviteStartReward;
        increment = GameSettings.fbDailyInviteIncrement;
        limit = GameSettings.fbDailyInviteLimit;
        hours = GameSettings.fbDailyInviteHours;
        base.Start();
    }

    public void InviteFriends()
    {
        button.interactable = false;
        // The button stays disabled even when the reward is not allowed.
        if (!allowed) return;
        Save();
    }
}
