// Stand-in for the AdColony ads SDK: a request for a configured zone loads an ad when the test hook
// `fill` says so (off by default: ads are off in this build), else fails; showing a loaded ad plays it
// (a reward for the rewarded zones, then the close); ExpireAds lets loaded ads expire.
using System;
using System.Collections.Generic;

namespace AdColony
{
	public enum AdOrientationType { AdColonyOrientationLandscape }

	public class AppOptions
	{
		public AdOrientationType AdOrientation;
		public bool DisableLogging, TestModeEnabled, MultiWindowEnabled;
	}

	public class AdOptions
	{
	}

	public class InterstitialAd
	{
		public string ZoneId;
	}

	public static class Ads
	{
		public static event Action<InterstitialAd> OnRequestInterstitial, OnExpiring, OnClosed;
		public static event Action<string> OnRequestInterstitialFailedWithZone;
		public static event Action<string, bool, string, int> OnRewardGranted;

		static readonly List<string> zones = new List<string>();
		static readonly List<InterstitialAd> loaded = new List<InterstitialAd>();

		public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds) { zones.AddRange(zoneIds); }

		public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
		{
			if (!fill || !zones.Contains(zoneId)) { if (OnRequestInterstitialFailedWithZone != null) OnRequestInterstitialFailedWithZone(zoneId); return; }
			var ad = new InterstitialAd { ZoneId = zoneId };
			loaded.Add(ad);
			if (OnRequestInterstitial != null) OnRequestInterstitial(ad);
		}

		public static void ShowAd(InterstitialAd ad)
		{
			if (!loaded.Remove(ad)) return;
			if (rewardedZones.Contains(ad.ZoneId) && OnRewardGranted != null) OnRewardGranted(ad.ZoneId, watchedToEnd, "credits", watchedToEnd ? 1 : 0);
			if (OnClosed != null) OnClosed(ad);
		}

		// ---- The stand-in's own test hooks (no such members in the real package) ----

		/// <summary>Whether requests get an ad.</summary>
		public static bool fill;
		/// <summary>Whether the user watches a shown video to its end.</summary>
		public static bool watchedToEnd = true;
		/// <summary>The zones set up as rewarded (v4vc) on the ad network.</summary>
		public static readonly List<string> rewardedZones = new List<string>();

		/// <summary>Every loaded ad expires now (OnExpiring); an expired ad no longer shows.</summary>
		public static void ExpireAds()
		{
			var expired = loaded.ToArray();
			loaded.Clear();
			foreach (var ad in expired) if (OnExpiring != null) OnExpiring(ad);
		}

		/// <summary>Back to a new process's state.</summary>
		public static void ResetStandIn()
		{
			OnRequestInterstitial = OnExpiring = OnClosed = null;
			OnRequestInterstitialFailedWithZone = null;
			OnRewardGranted = null;
			zones.Clear(); loaded.Clear(); rewardedZones.Clear();
			fill = false; watchedToEnd = true;
		}
	}
}
