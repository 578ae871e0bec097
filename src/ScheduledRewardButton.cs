using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A reward that can be claimed once every hours, up to limit times. The first claim pays
/// startReward and each later one increment more: 500, 600, 700... The claims made and the time of
/// the last one are kept in player prefs, per button type.
/// </summary>
public class ScheduledRewardButton : MonoBehaviour
{
    [Serializable]
    public class ScheduledRewardButtonEvent : UnityEvent<ScheduledRewardButton, int> { }

    public Button button;

    public int startReward;
    public int increment;
    public int limit;
    public int hours;

    /// <summary>
    /// Raised with the reward on each claim.
    /// </summary>
    public ScheduledRewardButtonEvent onSucceed = new ScheduledRewardButtonEvent();

    private int claims;
    private DateTime lastClaim;

    public bool allowed
    {
        get { return claims < limit && (DateTime.UtcNow - lastClaim).TotalHours >= hours; }
    }

    protected virtual void Start()
    {
        LoadPlayerPrefs();
        button.interactable = allowed;
    }

    protected virtual void LoadPlayerPrefs()
    {
        claims = PlayerPrefsHelper.GetInt(PlayerPrefsObject.FormatKey(GetType().Name + "_claims"), 0);
        lastClaim = PlayerPrefsHelper.GetDateTime(PlayerPrefsObject.FormatKey(GetType().Name + "_lastClaim"), SystemHelper.minDateTime);
    }

    /// <summary>
    /// Claims the reward when allowed: stores the claim, then raises onSucceed.
    /// </summary>
    public void Save()
    {
        if (!allowed)
        {
            return;
        }
        int reward = startReward + increment * claims;
        claims++;
        lastClaim = DateTime.UtcNow;
        PlayerPrefsHelper.SetInt(PlayerPrefsObject.FormatKey(GetType().Name + "_claims"), claims);
        PlayerPrefsHelper.SetDateTime(PlayerPrefsObject.FormatKey(GetType().Name + "_lastClaim"), lastClaim);
        button.interactable = allowed;
        onSucceed.Invoke(this, reward);
    }
}
