// Stand-in for the Google mobile ads SDK: a load gets an ad when the test hook `fill` says so (off by
// default: ads are off in this build), else OnAdFailedToLoad; showing the loaded ad plays it
// (OnAdRewarded when watched to its end, then OnAdClosed).
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
	}

	public class BannerView
	{
	}

	public class InterstitialAd
	{
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class Reward : EventArgs
	{
	}

	public class RewardBasedVideoAd
	{
		public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		bool loaded;

		public bool IsLoaded() { return loaded; }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			loaded = fill;
			if (!loaded && OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
		}

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			if (watchedToEnd && OnAdRewarded != null) OnAdRewarded(this, new Reward());
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		// ---- The stand-in's own test hooks (no such members in the real package) ----

		/// <summary>Whether loads get an ad.</summary>
		public static bool fill;
		/// <summary>Whether the user watches a shown video to its end.</summary>
		public static bool watchedToEnd = true;

		/// <summary>Back to a new process's state.</summary>
		public static void ResetStandIn()
		{
			Instance.OnAdFailedToLoad = null; Instance.OnAdRewarded = null; Instance.OnAdClosed = null;
			Instance.loaded = false; fill = false; watchedToEnd = true;
		}
	}
}
