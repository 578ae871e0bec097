/*
 * Wraps the AdColony SDK behind IAd, using one zone for skippable and one for rewarded
 * interstitial videos. Init configures the SDK with both zones and subscribes to its static
 * events. The Request methods only start loads; the ad objects arrive later through
 * OnRequestInterstitial, so a Show call returns false until that event fills the matching field. A
 * rewarded show caches the caller's callback, which the reward and load-failure events then
 * answer, and OnClosed drops the shown ad so it must be requested again.
 */
using UnityEngine;

public class AdColonyWrapper : IAd
{
    private string appId;
    private string skippableVideoZoneId;
    private string rewardedVideoZoneId;

    private AdColony.InterstitialAd rewardedAd;
    private AdColony.InterstitialAd skippableAd;

    private System.Action<bool> rewardedCachedCallback;

    public bool initialized { get; private set; }
    public event OnAdClosedCallback onAdClosed;

    public void Init(string appId, string skippableVideoZoneId, string rewardedVideoZoneId)
    {
        this.appId = appId;
        this.skippableVideoZoneId = skippableVideoZoneId;
        this.rewardedVideoZoneId = rewardedVideoZoneId;

        AdColony.AppOptions appOptions = new AdColony.AppOptions();
        appOptions.AdOrientation = AdColony.AdOrientationType.AdColonyOrientationLandscape;
        appOptions.DisableLogging = true;
        appOptions.TestModeEnabled = false;
        appOptions.MultiWindowEnabled = false;

        // Registers both zones, skippable first; every later request and event is matched against
        // these same two ids.
        AdColony.Ads.Configure(this.appId, appOptions, new string[2] { this.skippableVideoZoneId, this.rewardedVideoZoneId });

        // Init adds these handlers each time it runs, so a second call subscribes them again.
        AdColony.Ads.OnRequestInterstitial += OnRequestInterstitial;
        AdColony.Ads.OnExpiring += OnExpiring;
        AdColony.Ads.OnRequestInterstitialFailedWithZone += OnRequestInterstitialFailedWithZone;
        AdColony.Ads.OnRewardGranted += OnRewardGranted;
        AdColony.Ads.OnClosed += OnClosed;

        initialized = true;
    }

    public bool RequestSkippableVideo()
    {
        // Returns true once the request is issued, not once an ad is loaded; a loaded ad shows up
        // later through OnRequestInterstitial.
        AdColony.Ads.RequestInterstitialAd(skippableVideoZoneId, null);
        return true;
    }

    public bool RequestRewardedVideo()
    {
        AdColony.Ads.RequestInterstitialAd(rewardedVideoZoneId, null);
        return true;
    }

    public bool ShowSkippableVideo()
    {
        if (skippableAd != null)
        {
            AdColony.Ads.ShowAd(skippableAd);
            return true;
        }
        return false;
    }

    public bool ShowRewardedVideo(System.Action<bool> callback)
    {
        // Cleared first so a refused show leaves no callback from an earlier show for later events
        // to answer.
        rewardedCachedCallback = null;
        if (rewardedAd != null)
        {
            rewardedCachedCallback = callback;
            AdColony.Ads.ShowAd(rewardedAd);
            return true;
        }
        return false;
    }

    private void OnRequestInterstitial(AdColony.InterstitialAd ad)
    {
        // Stores the loaded ad by zone; an ad from any other zone is kept as the skippable ad.
        if (ad.ZoneId == skippableVideoZoneId)
        {
            skippableAd = ad;
        }
        else if (ad.ZoneId == rewardedVideoZoneId)
        {
            rewardedAd = ad;
        }
        else
        {
            skippableAd = ad;
        }
    }

    private void OnExpiring(AdColony.InterstitialAd ad)
    {
        // An expiring ad is replaced by requesting its zone again; unknown zones fall back to the
        // skippable request, matching OnRequestInterstitial.
        if (ad.ZoneId == skippableVideoZoneId)
        {
            RequestSkippableVideo();
        }
        else if(ad.ZoneId == rewardedVideoZoneId)
        {
            RequestRewardedVideo();
        }
        else
        {
            RequestSkippableVideo();
        }
    }

    private void OnRewardGranted(string zoneId,bool success, string name, int amount)
    {
        // Only a successful grant for the rewarded zone counts; a failed grant, or a grant for
        // another zone, answers false and keeps the callback.
        if(zoneId == rewardedVideoZoneId && success)
        {
            if (rewardedCachedCallback != null)
            {
                rewardedCachedCallback(true);
                // Answered: a later failure or another zone's grant must not reach it again.
                rewardedCachedCallback = null;
            }
        }
        else
        {
            if (rewardedCachedCallback != null)
            {
                rewardedCachedCallback(false);
            }
        }
    }

    private void OnRequestInterstitialFailedWithZone(string zoneId)
    {
        // A failed load in the rewarded zone answers any pending callback with false.
        if (zoneId == rewardedVideoZoneId && rewardedCachedCallback != null)
        {
            rewardedCachedCallback(false);
        }
    }

    private void OnClosed(AdColony.InterstitialAd ad)
    {
        // Any ad not from the skippable zone clears rewardedAd, so the next ShowRewardedVideo
        // returns false until a new request loads one.
        if (ad.ZoneId == skippableVideoZoneId)
        {
            skippableAd = null;
        }
        else
        {
            rewardedAd = null;
        }
        if(onAdClosed != null)
        {
            // The flag tells listeners whether the closed ad came from the skippable zone.
            onAdClosed(ad.ZoneId == skippableVideoZoneId);
        }
    }
}
