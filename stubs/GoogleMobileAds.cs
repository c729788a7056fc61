// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service. No ad network is reached:
// a load marks the ad loaded at once, and Show plays it to the end at once and uses it up.
using System;

namespace GoogleMobileAds.Api {

	public class AdRequest {
		public class Builder {
			public AdRequest Build () => new AdRequest ();
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}

	public class Reward : EventArgs {
		public string Type;
		public double Amount;
	}

	public class RewardBasedVideoAd {
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd ();

		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		bool loaded;

		public void LoadAd (AdRequest request, string adUnitId) {
			loaded = true;
			OnAdLoaded?.Invoke (this, EventArgs.Empty);
		}

		public bool IsLoaded () => loaded;

		public void Show () {
			loaded = false;
			OnAdOpening?.Invoke (this, EventArgs.Empty);
			OnAdStarted?.Invoke (this, EventArgs.Empty);
			OnAdRewarded?.Invoke (this, new Reward { Type = "coins", Amount = 100 });
			OnAdClosed?.Invoke (this, EventArgs.Empty);
		}
	}

	public class InterstitialAd {
		public event EventHandler<EventArgs> OnAdLoaded;
		bool loaded;

		public InterstitialAd (string adUnitId) { }

		/// <summary>
		/// OnAdLoaded fires before LoadAd returns; the real SDK loads over the network and fires it
		/// later.
		/// </summary>
		public void LoadAd (AdRequest request) {
			loaded = true;
			OnAdLoaded?.Invoke (this, EventArgs.Empty);
		}

		public void Show () {
			if (loaded) Console.WriteLine ("interstitial ad shown");
			loaded = false;
		}
	}
}
