// Stand-in for the OpenIAB billing plug-in: billing is reported supported, and a purchase is
// answered unpaid unless a test's own call has set the store to pay. No key is made or checked.
using System;
using System.Collections.Generic;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

	public class Options
	{
		public bool checkInventory = true;
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public string[] prefferedStoreNames = new string[0];
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
		public OptionsVerifyMode verifyMode;
	}

	public class Inventory
	{
	}

	public class Purchase
	{
		public string Sku { get; internal set; }

		public override string ToString()
		{
			return "Purchase " + Sku;
		}
	}

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public static class OpenIABEventManager
	{
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent;
		public static Action<Inventory> queryInventorySucceededEvent;
		public static Action<string> queryInventoryFailedEvent;
		public static Action<Purchase> purchaseSucceededEvent;
		public static Action<int, string> purchaseFailedEvent;
		public static Action<Purchase> consumePurchaseSucceededEvent;
		public static Action<string> consumePurchaseFailedEvent;
	}

	public static class OpenIAB
	{
		static bool storePays;

		// Only a test calls this; the game and the start never do.
		public static void SetStorePaysForTest(bool pays)
		{
			storePays = pays;
		}

		public static void init(Options options)
		{
			if (OpenIABEventManager.billingSupportedEvent != null)
				OpenIABEventManager.billingSupportedEvent();
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (storePays)
			{
				if (OpenIABEventManager.purchaseSucceededEvent != null)
					OpenIABEventManager.purchaseSucceededEvent(new Purchase { Sku = sku });
			}
			else if (OpenIABEventManager.purchaseFailedEvent != null)
			{
				OpenIABEventManager.purchaseFailedEvent(1, "Purchase of " + sku + " was not paid");
			}
		}

		public static void consumeProduct(Purchase purchase)
		{
			if (OpenIABEventManager.consumePurchaseSucceededEvent != null)
				OpenIABEventManager.consumePurchaseSucceededEvent(purchase);
		}
	}
}
