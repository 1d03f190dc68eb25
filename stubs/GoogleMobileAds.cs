// Stand-in for Google's ads SDK, as no ad network can be reached here: every load fails.
using System;

namespace GoogleMobileAds.Api {
	public class InterstitialAd {
		readonly string adUnitId;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public InterstitialAd (string adUnitId) {
			this.adUnitId = adUnitId;
		}

		/// <summary>Drops the handlers, so a destroyed ad raises no more events.</summary>
		public void Destroy () => AdFailedToLoad = null;

		public void LoadAd (AdRequest request) =>
			AdFailedToLoad?.Invoke (this, new AdFailedToLoadEventArgs { Message = "no ad network can be reached for " + adUnitId });
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build () => new AdRequest ();
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}
}
