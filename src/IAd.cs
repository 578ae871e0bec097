using System;

/// <summary>
/// An ad service that plays skippable and rewarded videos. Requests load a video; shows return
/// false when none is loaded. The rewarded callback tells whether the reward was earned.
/// </summary>
public interface IAd
{
    bool initialized { get; }
    event OnAdClosedCallback onAdClosed;

    void Init(string appId, string skippableVideoId, string rewardedVideoId);
    bool RequestSkippableVideo();
    bool RequestRewardedVideo();
    bool ShowSkippableVideo();
    bool ShowRewardedVideo(Action<bool> callback);
}
