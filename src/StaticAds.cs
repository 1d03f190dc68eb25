using UnityEngine;
using GoogleMobileAds.Api;

public class StaticAds : MonoBehaviour {
	
	public static InterstitialAd interstitial;
	public static bool isShow = true;
	
	/// <summary>
	/// Each call destroys the shared interstitial, replaces it with a new one and starts loading it.
	/// Load failures are only logged.
	/// </summary>
	public static void RequestInterstitial(){
		if (interstitial != null)
			interstitial.Destroy();
		interstitial = new InterstitialAd("YOUR_AD_UNIT_ID");
		// Attach event handlers to the ad
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		
		// Load an interstitial ad
		interstitial.LoadAd(createAdRequest());
	}
	
	/// <summary>
	/// A default request with no targeting.
	/// </summary>
	static private AdRequest createAdRequest()
	{
		
		return new AdRequest.Builder().Build();
		
		
	}
	void Start () {
		
	}
	
	#region Interstitial callback handlers
	
	public static void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleInterstitialFailedToLoad event received with message: "
		      + args.Message);
	}
	
	#endregion
}
