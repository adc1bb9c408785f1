/*
 * Connects the game to the Google Play store through the OpenIAB plugin and credits coin packs
 * after a purchase. Start configures and initialises the plugin, and results come back later as
 * static OpenIABEventManager events. OnEnable subscribes to these events and OnDisable
 * unsubscribes, so a disabled component gets no callbacks. A successful purchase of any of the six
 * coin SKUs is consumed at once, and coins are added and the on-screen counter updated only in the
 * consume-success callback. The supported flag records the billing-support callback and is exposed
 * through IsSupported.
 */
using UnityEngine;
using System.Collections.Generic;
using OnePF;

public class InAppBilling : MonoBehaviour
{
	/// <summary>
	/// Each SKU is compared against Purchase.Sku and maps to a fixed coin amount in
	/// OnConsumePurchaseSucceededEvent.
	/// </summary>
	const string SKU_COINS_1 = "coins_1";
	const string SKU_COINS_2 = "coins_2";
	const string SKU_COINS_3 = "coins_3";
	const string SKU_COINS_4 = "coins_4";
	const string SKU_COINS_5 = "coins_5";
	const string SKU_COINS_6 = "coins_6";
	
	Global global;
	/// <summary>
	/// Stays false until billingSupportedEvent fires, so IsSupported reads false before init has
	/// reported.
	/// </summary>
	bool supported;
	
	void OnEnable()
	{
		OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += OnConsumePurchaseFailedEvent;
	}
	
	void OnDisable()
	{
		OpenIABEventManager.billingSupportedEvent -= OnBillingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= OnQueryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= OnQueryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailedEvent;
	}
	
	void Start()
	{
		global = GameObject.Find("Global").GetComponent<Global>();
		
		string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
		
		Options options = new Options();
		// Inventory is not checked automatically at startup; the inventory handlers below only
		// log.
		options.checkInventory = false;
		options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
		
		Dictionary<string, string> storeKeys = new Dictionary<string, string>();
		storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, publicKey);
		options.storeKeys = storeKeys;
		
		options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
		options.checkInventoryTimeoutMs = 20000;
		options.discoveryTimeoutMs = 10000;
		
		// The support result is reported through the billing events subscribed in OnEnable.
		OpenIAB.init(options);
	}
	
	void OnBillingSupportedEvent()
	{
		supported = true;
	}
	
	void OnBillingNotSupportedEvent(string error)
	{
		supported = false;
	}
	
	void OnQueryInventorySucceededEvent(Inventory inventory)
	{
		Debug.Log("queryInventorySucceededEvent: " + inventory);
	}
	
	void OnQueryInventoryFailedEvent(string error)
	{
		Debug.Log("queryInventoryFailedEvent: " + error);
	}
	
	void OnPurchaseSucceededEvent(Purchase purchase)
	{
		Debug.Log("purchaseSucceededEvent: " + purchase);
		
		// Only the coin SKUs are consumed; any other SKU is just logged. Crediting waits for the
		// consume callback.
		switch(purchase.Sku)
		{
			case SKU_COINS_1:
			case SKU_COINS_2:
			case SKU_COINS_3:
			case SKU_COINS_4:
			case SKU_COINS_5:
			case SKU_COINS_6:
				OpenIAB.consumeProduct(purchase);
				break;
		}
	}
	
	void OnPurchaseFailedEvent(int errorCode, string errorMessage)
	{
		Debug.Log("purchaseFailedEvent: " + errorMessage);
	}
	
	void OnConsumePurchaseSucceededEvent(Purchase purchase)
	{
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
		
		// UserData is found by its scene path on every call, so it must exist under Global when a
		// consume completes.
		UserData userData = GameObject.Find("Global/UserData").GetComponent<UserData>();
		
		switch(purchase.Sku)
		{
			// Example: a consumed coins_3 purchase adds 1000 coins. An unlisted SKU adds nothing
			// but still refreshes the counter.
			case SKU_COINS_1:
				userData.Coins += 250;
				break;
			case SKU_COINS_2:
				userData.Coins += 500;
				break;
			case SKU_COINS_3:
				userData.Coins += 1000;
				break;
			case SKU_COINS_4:
				userData.Coins += 2500;
				break;
			case SKU_COINS_5:
				userData.Coins += 5000;
				break;
			case SKU_COINS_6:
				userData.Coins += 10000;
				break;
		}
		
		// The counter label is updated only when it exists in the currently loaded scene.
		GameObject coinsValue = GameObject.Find("Ui Camera/Coins/Value");
		if(coinsValue != null)
		{
			tk2dTextMesh coinsText = coinsValue.GetComponent<tk2dTextMesh>();
			coinsText.text = global.UserData.Coins.ToString();
		}
	}
	
	void OnConsumePurchaseFailedEvent(string error)
	{
		Debug.Log("consumePurchaseFailedEvent: " + error);
	}
	
	public bool IsSupported
	{
		get { return supported; }
	}
}
