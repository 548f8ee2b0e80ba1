// Stand-in for the Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase):
// no billing service is called, and it always answers unpaid (code 3, billing unavailable; a consume fails).
using System;

public class GooglePurchase {
	public string productId;
}

public static class GoogleIAB {
	public static string lastPurchase;

	public static void init(string publicKey) { }
	public static void queryInventory(string[] skus) { }
	public static void purchaseProduct(string sku, string developerPayload = "") {
		lastPurchase = sku;
		GoogleIABManager.Answer(sku, false);
	}
	public static void consumeProduct(string sku) { GoogleIABManager.Answer(sku, true); }
	internal static void Reset() { lastPurchase = null; }
}

public static class GoogleIABManager {
	public static event Action<GooglePurchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void Answer(string sku, bool consume) {
		const string error = "Billing unavailable";
		if (consume) consumePurchaseFailedEvent?.Invoke(error);
		else purchaseFailedEvent?.Invoke(error, 3);
	}
	internal static void Reset() {
		purchaseSucceededEvent = consumePurchaseSucceededEvent = null;
		purchaseFailedEvent = null;
		consumePurchaseFailedEvent = null;
	}
}
