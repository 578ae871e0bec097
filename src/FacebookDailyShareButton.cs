/*
 * A scheduled reward button configured from the daily Facebook share settings. A press logs in and
 * shares a link, and the reward is saved only when the share succeeds and is not cancelled. It
 * also reads a last post id from player prefs under a configurable key.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class FacebookDailyShareButton : ScheduledRewardButton
{
    [Header("Player Prefs")]
    [Space(5)]
    [FormerlySerializedAs("Last PostId Key")]
    public string ppKeyLastPostId;

    public string lastPostId { get; private set; }

    protected override void Start()
    {
        startReward = GameSettings.fbDailyShareStartReward;
        increment = GameSettings.fbDailyShareIncrement;
        limit = GameSettings.fbDailyShareLimit;
        hours = GameSettings.fbDailyShareHours;
        base.Start();
        // This runs after base.Start(), so when link sharing is switched off the button ends up
        // disabled whatever the base set.
        if (!ProjectData.fb_share_link_enable)
        {
            button.interactable = false;
        }
    }

    protected override void LoadPlayerPrefs()
    {
        base.LoadPlayerPrefs();
        lastPostId = PlayerPrefsHelper.GetString(ppKeyLastPostId, string.Empty);
    }

    public void SharePlayStoreLink()
    {
        // The button is disabled before the check so a second tap cannot start another share. When
        // not allowed, it simply stays disabled.
        button.interactable = false;
        if (!allowed) return;
        FacebookManager.LoginAndShareLink(ProjectData.fb_share_link_url, OnFBSharePlayStoreLinkComplete);
    }

    void OnFBSharePlayStoreLinkComplete(FacebookManager.Result result)
    {
        if (result.success && !result.cancelled)
        {
            Save();
        }
        else
        {
            button.interactable = true;
        }
    }
}
