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
        FacebookManager.InviteFriends(ProjectData.fb_share_link_url, (result) =>
        {
            // As for the share: paid once the invite is sent, else the button is enabled again.
            if (result.success && !result.cancelled) Save();
            else button.interactable = true;
        });
    }
}
