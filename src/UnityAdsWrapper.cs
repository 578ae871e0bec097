/*
 * Puts Unity Ads behind IAd with separate skippable and rewarded placements. Loading is left to
 * the SDK, so the Request methods just return true and each Show checks readiness. Results come
 * back through the ShowOptions callbacks built in Init, which raise onAdClosed and answer the
 * rewarded callback. Init marks the wrapper initialized even where ads are unsupported and no
 * options are built.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsWrapper : IAd
{
    private string gameId;
    private string skippableVideoPlacementId;
    private string rewardedVideoPlacementId;

    private ShowOptions skippableVideoShowOptions;
    private ShowOptions rewardedVideoShowOptions;

    private System.Action<bool> rewardedCachedCallback;

    public bool initialized { get; private set; }
    public event OnAdClosedCallback onAdClosed;

    public void Init(string gameId, string skippableVideoPlacementId, string rewardedVideoPlacementId)
    {
        this.gameId = gameId;
        this.skippableVideoPlacementId = skippableVideoPlacementId;
        this.rewardedVideoPlacementId = rewardedVideoPlacementId;

        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(this.gameId);

            skippableVideoShowOptions = new ShowOptions();
            skippableVideoShowOptions.resultCallback = OnSkippableVideoShowResult;

            rewardedVideoShowOptions = new ShowOptions();
            rewardedVideoShowOptions.resultCallback = OnRewardedVideoShowResult;
        }

        initialized = true;
    }

    public bool RequestRewardedVideo()
    {
        return true;
    }

    public bool RequestSkippableVideo()
    {
        return true;
    }

    public bool ShowRewardedVideo(System.Action<bool> callback)
    {
        // Cleared first so a refused show leaves no earlier callback behind.
        rewardedCachedCallback = null;
        if (Advertisement.IsReady(rewardedVideoPlacementId))
        {
            rewardedCachedCallback = callback;
            Advertisement.Show(rewardedVideoPlacementId, rewardedVideoShowOptions);
            return true;
        }
        return false;
    }

    public bool ShowSkippableVideo()
    {
        if (Advertisement.IsReady(skippableVideoPlacementId))
        {
            Advertisement.Show(skippableVideoPlacementId, skippableVideoShowOptions);
            return true;
        }

        return false;
    }

    private void OnRewardedVideoShowResult(ShowResult result)
    {
        // onAdClosed fires before the reward callback, with false marking the rewarded placement.
        if (onAdClosed != null) onAdClosed(false);

        switch (result)
        {
            // Failed and Skipped both answer false; only Finished answers true.
            case ShowResult.Failed:
            case ShowResult.Skipped:
                if (rewardedCachedCallback != null)
                {
                    rewardedCachedCallback(false);
                }
                break;

            case ShowResult.Finished:
                if (rewardedCachedCallback != null)
                {
                    rewardedCachedCallback(true);
                }
                break;
        }

        // Cleared after any result so each cached callback is answered at most once.
        rewardedCachedCallback = null;
    }

    private void OnSkippableVideoShowResult(ShowResult ad)
    {
        // True marks the skippable placement; the show result itself is ignored.
        if (onAdClosed != null) onAdClosed(true);
    }
}
