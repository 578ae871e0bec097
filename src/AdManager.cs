/*
 * Holds the ad setup for a lazily created MonoBehaviour singleton: AdMob unit ids, Unity Ads
 * placement ids, Ad Colony zone ids, and options for how long ads stay disabled and how often
 * interstitials or videos are shown. Banner, interstitial and request state live in static fields,
 * so every AdManager component shares them. The disabledAds property always reports true, whatever
 * is assigned to it. Public static entry points are paired with private instance methods of the
 * same name prefixed by an underscore.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    private const string RESOURCE_NAME = "Core/AdManager";
    private static AdManager _instance = null;

    /// <summary>
    /// The first read while _instance is null creates a new GameObject named after the class and
    /// adds the component, so its serialized ids start at their field defaults rather than any
    /// scene or prefab values.
    /// </summary>
    public static AdManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject(typeof(AdManager).Name).AddComponent<AdManager>();
            }
            return _instance;
        }
    }

    [Header("AdMob")]
    [Space(5)]
    public string admobBannerId;
    public string admobInterstitialId;
    public string admobRewardedId;

    /// <summary>
    /// The getter always returns true and the setter discards the assigned value, so a write is
    /// never visible on a later read.
    /// </summary>
    public static bool disabledAds
    {
        get
        {
            return true;
        }
        set
        {
        }
    }

    private bool initialized = false;

    // Unity ads
    [Header("Unity Ads")]
    [Space(5)]
    public string gameId = string.Empty;
    public string skippableVideoPlacementId = string.Empty;
    public string rewardedVideoPlacementId = string.Empty;
    // Ad Colony
    [Header("Ad Colony")]
    [Space(5)]
    public string appId = string.Empty;
    public string skippableVideoZoneId = string.Empty;
    public string rewardedVideoZoneId = string.Empty;
    // Options
    [Header("Options")]
    [Space(5)]
    public float disabledAdsTime = 1800f;
    public int interstitialOrVideoRate = 4;

    private float disabledAdsTimeout = 0f;

    /// <summary>
    /// These flags are static, so they are shared by every AdManager component and outlive any one
    /// instance.
    /// </summary>
    private static bool insterstitialLoaded = false;
    private static bool bannerLoaded = false;
    private static bool bannerHideRequested = false;
    private static int insterstitialOrVideoCount
    {
        get;
        set;
    }

    private IAd[] ads;
    /// <summary>
    /// Skippable and rewarded videos each keep their own index into ads, so advancing one does not
    /// move the other.
    /// </summary>
    private int currentSkippableAdsServiceIx;
    private int currentRewardedAdsServiceIx;
    private const int adsServicesCount = 3;

    private void Awake()
    {
    }

    private void Initialize()
    {
    }

    public static void Init()
    {
    }

    private void _Init()
    {
    }

    #region Skippable video

    public static void ShowSkippableVideo()
    {
    }

    public static void ShowRewardedVideo(Action<bool> callback)
    {
    }

    private void _ShowSkippableVideo()
    {
    }

    private void _ShowRewardedVideo(Action<bool> callback)
    {
    }

    private void SetCurrentAdsServiceIx(bool skippable)
    {
    }

    private void OnAdClosed(bool skippable)
    {
    }

    #endregion

    #region Banner

    /// <summary>
    /// Banner and interstitial objects are static and shared across all AdManager components.
    /// </summary>
    private static GoogleMobileAds.Api.BannerView banner = null;
    private static GoogleMobileAds.Api.InterstitialAd interstitial = null;

    private static GoogleMobileAds.Api.AdRequest _request;
    /// <summary>
    /// Read-only access to _request, which stays null until something assigns it.
    /// </summary>
    public static GoogleMobileAds.Api.AdRequest request
    {
        get
        {
            return _request;
        }
    }

    public static void LoadBanner()
    {
    }
    public static void ShowBanner()
    {
    }
    public static void HideBanner()
    {
    }

    public static void DestroyBanner()
    {
    }

    private static void OnBannerAdLoaded(object sender, EventArgs e)
    {
    }

    private static void OnBannerAdOpening(object sender, EventArgs e)
    {
    }
    private static void OnBannerAdFailedToLoad(object sender, EventArgs e)
    {
    }

    #endregion

    #region Interstitial

    public static void ShowInterstitialOrVideo()
    {
    }

    public static void LoadInterstitial()
    {
    }
    private static void OnInsterstitialLoaded(object sender, EventArgs e)
    {
    }

    private static void OnInsterstitialClosed(object sender, EventArgs e)
    {
    }

    private static void OnInsterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
    }

    public static void ShowInterstitial()
    {
    }

    public static void DestroyInterstitial()
    {
    }

    #endregion
}
