using System;

/// <summary>
/// An ad service that plays skippable and rewarded videos. Shows return false when none is
/// loaded. The rewarded callback tells whether the reward was earned.
/// </summary>
public interface IAd
{
    event OnAdClosedCallback onAdClosed;

    bool ShowSkippableVideo();
    bool ShowRewardedVideo(Action<bool> callback);
}
