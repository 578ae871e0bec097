using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A button that plays a rewarded video through AdManager, then raises onRewardedVideoEvent with
/// whether the video was watched to the end.
/// </summary>
[RequireComponent(typeof(Button))]
public class RewardedVideoButton : MonoBehaviour
{
    [Serializable]
    public class RewardedVideoButtonEvent : UnityEvent<RewardedVideoButton, bool> { }

    public RewardedVideoButtonEvent onRewardedVideoEvent = new RewardedVideoButtonEvent();

    private Button button;

    void OnEnable()
    {
        if (!button)
            button = GetComponent<Button>();

        button.onClick.AddListener(ShowRewardedVideo);
    }

    void OnDisable()
    {
        button.onClick.RemoveListener(ShowRewardedVideo);
    }

    public void ShowRewardedVideo()
    {
        AdManager.ShowRewardedVideo(OnRewardedVideoComplete);
    }

    void OnRewardedVideoComplete(bool success)
    {
        onRewardedVideoEvent.Invoke(this, success);
    }
}
