/*
 * Shows banner and interstitial ads unless Economy reports them removed, holding at most one of
 * each in static fields. AddBanner always destroys the previous banner first, so a call
 * repositions it, and clears it once ads are removed.
 */
using GoogleMobileAds.Api;

/// <summary>
/// Banner and interstitial ads, none once the ads were removed.
/// </summary>
public static class AdsManager {

	const string BannerId = "ca-app-pub-3940256099942544/6300978111";
	const string InterstitialId = "ca-app-pub-3940256099942544/1033173712";

	static BannerView banner;
	static InterstitialAd interstitial;

	public static void AddBanner (AdPosition position) {
		RemoveBanner ();
		if (Economy.areAdsRemoved ()) {
			return;
		}
		banner = new BannerView (BannerId, AdSize.SmartBanner, position);
		banner.LoadAd (new AdRequest.Builder ().Build ());
	}

	public static void RemoveBanner () {
		if (banner != null) {
			banner.Destroy ();
			banner = null;
		}
	}

	/// <summary>
	/// Shows the loaded interstitial and loads the next one.
	/// </summary>
	public static void showInterstitialAd () {
		if (Economy.areAdsRemoved ()) {
			return;
		}
		if (interstitial == null) {
			interstitial = LoadInterstitial ();
		}
		if (interstitial.IsLoaded ()) {
			interstitial.Show ();
			// The shown ad is destroyed and replaced at once, so the next call finds a fresh
			// request already loading.
			interstitial.Destroy ();
			interstitial = LoadInterstitial ();
		}
	}

	static InterstitialAd LoadInterstitial () {
		InterstitialAd ad = new InterstitialAd (InterstitialId);
		ad.LoadAd (new AdRequest.Builder ().Build ());
		return ad;
	}
}
