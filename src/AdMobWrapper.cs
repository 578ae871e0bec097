/*
 * Puts the shared rewarded-video instance of Google Mobile Ads behind IAd; skippable videos are
 * not offered, so both skippable methods return false. Init keeps only the rewarded unit id and
 * hooks load failure, reward and close. The first two answer the callback cached by
 * ShowRewardedVideo.
 */
using System;
using GoogleMobileAds.Api;

public class AdMobWrapper : IAd
{
	private RewardBasedVideoAd rewardBasedVideo;
	private Action<bool> rewardedCachedCallback;

	private string admobRewardedId;

	public bool initialized { get; private set; }
	public event OnAdClosedCallback onAdClosed;

	public void Init(string appId, string skippableVideoId, string rewardedVideoId)
	{
		admobRewardedId = rewardedVideoId;

		rewardBasedVideo = RewardBasedVideoAd.Instance;

		// Called when an ad request failed to load.
		rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
		// Called when the user should be rewarded for watching a video.
		rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
		// Called when the ad is closed.
		rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
		initialized = true;
	}

	private void HandleRewardBasedVideoClosed(object sender, EventArgs e)
	{
		Debugger.Log("AdMob :: HandleRewardBasedVideoClosed");
		// Passes false because this wrapper only ever shows rewarded ads.
		if (onAdClosed != null)
			onAdClosed(false);
	}

	private void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
		if (rewardedCachedCallback != null)
		{
			rewardedCachedCallback(false);
		}
	}

	private void HandleRewardBasedVideoRewarded(object sender, Reward e)
	{
		if (rewardedCachedCallback != null)
		{
			rewardedCachedCallback(true);
		}
	}

	public bool RequestRewardedVideo()
	{
		// Loads only when nothing is loaded yet, and returns true either way.
		if (!rewardBasedVideo.IsLoaded())
			rewardBasedVideo.LoadAd(AdManager.request, admobRewardedId);
		return true;
	}

	public bool RequestSkippableVideo()
	{
		return false;
	}

	public bool ShowRewardedVideo(Action<bool> callback)
	{
		// Reset before the check so a refused show keeps no callback from an earlier show.
		rewardedCachedCallback = null;
		if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
		{
			rewardedCachedCallback = callback;
			rewardBasedVideo.Show();
			return true;
		}
		return false;
	}

	public bool ShowSkippableVideo()
	{
		return false;
	}
}
