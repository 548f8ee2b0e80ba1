// Stand-in for the Google Mobile Ads plug-in: no ad service is called, nothing goes out;
// it only records in AdStandIn what would be on screen.
namespace GoogleMobileAds.Api {
	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest {
		public class Builder {
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	/// <summary>What the stand-in shows, for tests.</summary>
	public static class AdStandIn {
		public static bool bannerShown;
		public static AdPosition? bannerPosition;
		public static int interstitialsShown;
		internal static void Reset() { bannerShown = false; bannerPosition = null; interstitialsShown = 0; }
	}

	public class BannerView {
		AdPosition position;
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.position = position; }
		/// <summary>A loaded banner shows at once.</summary>
		public void LoadAd(AdRequest request) { AdStandIn.bannerShown = true; AdStandIn.bannerPosition = position; }
		public void Destroy() { AdStandIn.bannerShown = false; AdStandIn.bannerPosition = null; }
	}

	public class InterstitialAd {
		bool loaded;
		public InterstitialAd(string adUnitId) { }
		public void LoadAd(AdRequest request) { loaded = true; }
		public bool IsLoaded() { return loaded; }
		public void Show() { if (loaded) { loaded = false; AdStandIn.interstitialsShown++; } }
		public void Destroy() { loaded = false; }
	}
}
