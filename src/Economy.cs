/*
 * Runs an in-game credit shop on top of Google Play billing. initialize finds the hidden IAP
 * canvas and wires the billing events. buyItem opens a confirm dialog for a credit-priced item and
 * saves the item in static fields. If the player is short, OnConfirmClick opens the credit
 * packages. Each package buys and consumes a Google product, adds the credits, and then retries
 * the saved item through restartBuyItem. Balances and unlocks are kept in EncryptedPrefs under
 * string keys.
 */
using UnityEngine;
using UnityEngine.UI;
using EventSystem=UnityEngine.EventSystems.EventSystem;
using System;

public class Economy : MonoBehaviour
{
	/// <summary>
	/// Set only by initialize with physical true; buyItem, restartBuyItem and the click handlers
	/// read these without a null check, so that call must come first.
	/// </summary>
	private static GameObject iapInstance;
	private static Economy iapEconomy;
	
	/// <summary>
	/// A single pending credit purchase: calling buyItem again replaces these before the earlier
	/// one finishes.
	/// </summary>
	private static Action SuccessCallback;
	private static Action FailCallback;
	private static string itemName;
	private static string itemID;
	private static int creditsRequired;
	
	public GameObject Darkbox;
	public GameObject ConfirmModal;
	public GameObject ConfirmText;
	public GameObject ConfirmButton;
	public GameObject SuccessModal;
	public GameObject SuccessText;
	public GameObject PackagesModal;
	public GameObject PackagesFooter;
	
	static int initialCredits = 500;

	public void Start()
	{
	}
	
	/// <summary>
	/// On Cancel, only the top dialog closes: packages first, then confirm, then success, because
	/// packages can open over the confirm dialog.
	/// </summary>
	public void Update()
	{
		if(Input.GetButtonDown("Cancel"))
		{
			if(PackagesModal.activeSelf) {OnPackagesCloseClick();}
			else if(ConfirmModal.activeSelf) {OnConfirmModalCloseClick();}
			else if(SuccessModal.activeSelf) {OnSuccessOkClick();}
		}
	}
	
	/// <summary>
	/// Gives keyboard or gamepad focus to the first navigable Selectable that FindObjectsOfType
	/// returns, so input is not lost after a dialog closes.
	/// </summary>
	static void SelectDefault()
	{
		Selectable[] selectObjects= GameObject.FindObjectsOfType<Selectable>();
		foreach(Selectable o in selectObjects)
		{
			if(o.navigation.mode != Navigation.Mode.None)
			{
				EventSystem.current.SetSelectedGameObject(o.gameObject);
				break;
			}
		}
	}
	
	/// <summary>
	/// Searches inactive children too, because IAPContainer is kept inactive and GameObject.Find
	/// skips inactive objects; returns the first match by name, or null.
	/// </summary>
	static GameObject FindRectIncludingInactive(GameObject parent, string name)
	{
		RectTransform[] objs = parent.GetComponentsInChildren<RectTransform>(true);
		foreach(RectTransform obj in objs)
			if(obj.name == name) {return obj.gameObject;}
		return null;
	}
	
	public static void initialize(bool physical = true)
	{
		EncryptedPrefs.SetDefaultInt("credits", initialCredits);
		string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		GoogleIAB.init(key);
		
		// Removing each handler before adding it means calling initialize again does not register
		// them twice, which would run each callback twice.
		GoogleIABManager.purchaseSucceededEvent -= GoogleIABManager_purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= GoogleIABManager_purchaseFailedEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= GoogleIABManager_consumePurchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= GoogleIABManager_consumePurchaseSucceededEvent;
		GoogleIABManager.purchaseSucceededEvent += GoogleIABManager_purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += GoogleIABManager_purchaseFailedEvent;
		GoogleIABManager.consumePurchaseFailedEvent += GoogleIABManager_consumePurchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += GoogleIABManager_consumePurchaseSucceededEvent;
		
		if(physical)
		{
			// With physical false this block is skipped and no dialog references are set, so only
			// the non-UI helpers can be used.
			iapInstance = FindRectIncludingInactive(GameObject.Find("Canvas"), "IAPContainer");
			iapEconomy = iapInstance.GetComponent<Economy>();
			iapInstance.SetActive(false);
			
			SelectDefault();
		}
		
		// The product IDs queried here match the ones the package buttons pass to
		// BuyAndConsumeSpecific.
		GoogleIAB.queryInventory(new string[] {
			"remove_ads",
			"unlock_level",
			"credits_1000",
			"credits_7000",
			"credits_15000",
			"lives_1",
			"lives_3",
			"lives_4"
		});
	}
	
	//credit system
	public static int getCredits(){ return EncryptedPrefs.GetInt("credits", 0); }
	/// <summary>
	/// A negative offset lowers the balance here with no floor.
	/// </summary>
	public static void addCredits(int offset) {EncryptedPrefs.SetInt("credits", EncryptedPrefs.GetInt("credits", 0) + offset);}
	public static void consumeCredits(int offset) {EncryptedPrefs.SetInt("credits", Mathf.Max(EncryptedPrefs.GetInt("credits", 0) - offset, 1));}
	
	//ad system
	public static bool areAdsRemoved(){return EncryptedPrefs.GetBool("remove_ads", false);}
	public static void disableAdsPermanently()
	{
		EncryptedPrefs.SetBool("remove_ads", true);
	}
	
	//aircraft system
	public static bool isAircraftAvailable(string ID){ return EncryptedPrefs.GetBool("aircraft:"+ID+":available", false); }
	public static void unlockAircraft(string ID)
	{
		EncryptedPrefs.SetBool("aircraft:"+ID+":available", true);
	}
	
	//level system
	public static bool isLevelAvailable(string ID){ return EncryptedPrefs.GetBool("level:"+ID+":available", false); }
	public static void unlockLevel(string ID)
	{
		EncryptedPrefs.SetBool("level:"+ID+":available", true);
	}
	
	//general buying (only works with credits)
	public static void buyItem(string name, string ID, int totalCredits, Action successCallback = null, Action failCallback = null)
	{
		// The request is kept in statics so restartBuyItem can retry it after credits are bought.
		SuccessCallback = successCallback;
		FailCallback = failCallback;
		itemName = name;
		itemID = ID;
		creditsRequired = totalCredits;

		int currCredits = getCredits();
		iapInstance.SetActive(true);
		iapEconomy.ConfirmModal.SetActive(true);
		iapEconomy.SuccessModal.SetActive(false);
		iapEconomy.PackagesModal.SetActive(false);
		EventSystem.current.SetSelectedGameObject(GameObject.Find("ConfirmButton"));
		
		
		//What will this purchase?
		if(currCredits >= creditsRequired)
		{
			iapEconomy.ConfirmText.GetComponent<Text>().text = "Acquire "+name+" for "+totalCredits+" credits?";
			iapEconomy.ConfirmButton.GetComponentInChildren<Text>().text = "CONFIRM";
		}
		else
		{
			iapEconomy.ConfirmText.GetComponent<Text>().text = "You need "+(creditsRequired - currCredits)+" more credits for "+name+".";
			iapEconomy.ConfirmButton.GetComponentInChildren<Text>().text = "PURCHASE";
		}
		
	}
	
	/// <summary>
	/// Called after credits are added. If the balance now covers the saved item, it shows success,
	/// takes the credits and runs the success callback. Otherwise it reopens the confirm dialog
	/// with the new shortfall.
	/// </summary>
	static void restartBuyItem()
	{
		int currCredits = getCredits();
		if(currCredits >= creditsRequired)
		{
			iapInstance.SetActive(true);
			iapEconomy.ConfirmModal.SetActive(false);
			iapEconomy.SuccessModal.SetActive(true);
			iapEconomy.PackagesModal.SetActive(false);
			EventSystem.current.SetSelectedGameObject(GameObject.Find("SuccessConfirmButton"));
			iapEconomy.SuccessText.GetComponent<Text>().text = "Success!\nEnjoy your new "+itemName+".";
			consumeCredits(creditsRequired);
			
			if(SuccessCallback != null)
				SuccessCallback();
		}
		else
		{
			buyItem(itemName, itemID, creditsRequired, SuccessCallback, FailCallback);
		}
	}
	
	//confirmation for buying
	public void OnConfirmClick()
	{
		SfxManager.Play("ClickMetallic");

		int currCredits = getCredits();
		// Example: the player had 320, bought 1000 (now 1320), and the item costs 500; credits are
		// taken first, then the callback runs, then success shows, leaving 820.
		if(currCredits >= creditsRequired)
		{
			consumeCredits(creditsRequired);
			
			if(SuccessCallback != null)
				SuccessCallback();
			
			iapInstance.SetActive(true);
			iapEconomy.ConfirmModal.SetActive(false);
			iapEconomy.SuccessModal.SetActive(true);
			iapEconomy.PackagesModal.SetActive(false);
			
			EventSystem.current.SetSelectedGameObject(GameObject.Find("SuccessConfirmButton"));
			iapEconomy.SuccessText.GetComponent<Text>().text = "Success!\nEnjoy your new "+itemName+".";
		}
		else
		{
			// The confirm dialog stays open under the packages, so closing packages returns to it.
			iapInstance.SetActive(true);
			iapEconomy.PackagesModal.SetActive(true);
			EventSystem.current.SetSelectedGameObject(GameObject.Find("credits15000"));
			iapEconomy.PackagesFooter.GetComponent<Text>().text = "You need "+(creditsRequired - currCredits)+" credits for your purchase";
		}
	}
	
	/// <summary>
	/// Closing without buying is the only place FailCallback runs.
	/// </summary>
	public void OnConfirmModalCloseClick()
	{
		SfxManager.Play("ClickMetallic");
		
		iapInstance.SetActive(false);
		if(FailCallback != null) {FailCallback();}
		SelectDefault();
	}
	
	public void OnSuccessOkClick()
	{
		SfxManager.Play("ClickMetallic");
		iapInstance.SetActive(false);
		SelectDefault();
	}
	
	public void OnCredits1000()
	{
		// The payload text is only a description; the delegate adds the credits and then retries
		// the saved item.
		BuyAndConsumeSpecific("credits_1000", "Buy 1000 credits.", delegate()
		{
			addCredits(1000);
			restartBuyItem();
			Debug.Log("Got ya all some 1 grand!");
		});
	}
	
	public void OnCredits7000()
	{
		BuyAndConsumeSpecific("credits_7000", "Buy 7000 credits.", delegate()
		{
			addCredits(7000);
			restartBuyItem();
			Debug.Log("Got ya all some 7 grands!");
		});
	}
	
	public void OnCredits15000()
	{
		BuyAndConsumeSpecific("credits_15000", "Buy 15000 credits.", delegate()
		{
			addCredits(15000);
			restartBuyItem();
			Debug.Log("Got ya all some 15 grands!");
		});
	}
	
	public void OnPackagesCloseClick()
	{
		SfxManager.Play("ClickMetallic");
		
		iapEconomy.PackagesModal.SetActive(false);
		SelectDefault();
	}
	
	//IAP!
	static Action PurchaseSuccessCallback, PurchaseFailCallback;
	static Action ConsumeSuccessCallback, ConsumeFailCallback;
	public static void BuySpecific(string productID, string payload, Action successCallback = null, Action failCallback = null)
	{
		PurchaseSuccessCallback = successCallback;
		PurchaseFailCallback = failCallback;
		GoogleIAB.purchaseProduct(productID, payload);
	}
	public static void ConsumeSpecific(string productID, string payload, Action successCallback = null, Action failCallback = null)
	{
		ConsumeSuccessCallback = successCallback;
		ConsumeFailCallback = failCallback;
		// payload is not passed on to consumeProduct.
		GoogleIAB.consumeProduct(productID);
	}
	static void GoogleIABManager_purchaseFailedEvent(string arg1, int arg2)
	{
		// Error code 7 is routed to the purchase success callback, not the fail callback.
		if(arg2 == 7)
		{
			if(PurchaseSuccessCallback!= null)
				PurchaseSuccessCallback();
		}
		else
		{
			if(PurchaseFailCallback != null)
				PurchaseFailCallback();
		}
	}

	static void GoogleIABManager_purchaseSucceededEvent(GooglePurchase obj)
	{
		if(PurchaseSuccessCallback!= null)
			PurchaseSuccessCallback();
		
		Debug.Log("succeedP : "+obj.productId);
	}
	
	static void GoogleIABManager_consumePurchaseSucceededEvent(GooglePurchase obj)
	{
		if(ConsumeSuccessCallback != null)
			ConsumeSuccessCallback();
		
		Debug.Log("succeedC");
	}
	
	static void GoogleIABManager_consumePurchaseFailedEvent(string obj)
	{
		if(ConsumeFailCallback != null)
			ConsumeFailCallback();
		
		Debug.Log("failC : " + obj);
	}
	
	/// <summary>
	/// Editor builds skip billing and run successCallback at once. On a device the product is
	/// bought first. The success callback runs before the product is consumed, so credits are
	/// granted even if consuming fails, and then only failCallback reports the failure.
	/// </summary>
	public static void BuyAndConsumeSpecific(string productID, string payload, Action successCallback = null, Action failCallback = null)
	{
		if(Application.isEditor)
		{
			Debug.Log("ATTEMPTED SUCCESS");
			successCallback();
		}
		else
		{
			BuySpecific(productID, payload,
			delegate()
			{
				Debug.Log("bought successfully.");
				successCallback();
				
				// Consuming lets the same product be bought again; the "Unlock a level" payload is
				// ignored by ConsumeSpecific.
				ConsumeSpecific(productID, "Unlock a level",
				delegate()
				{
					Debug.Log("consumed successfully.");
				},
				delegate()
				{
					if(failCallback != null)
						failCallback();
				});
			},
			failCallback);
		}
	}
}
