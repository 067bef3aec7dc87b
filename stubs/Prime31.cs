// Stand-in for the Google Play billing plug-in (a billing service, not rebuilt). Its store answers unpaid:
// only a test's own call sets purchasesPaid or puts purchases in ownedPurchases; the start never does.
// Every answer comes through GoogleIABManager's events on a later frame, never inside the call.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;

		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	public class GoogleSkuInfo
	{
		public string productId;
	}

	public class GoogleIABManager
	{
		public static Action billingSupportedEvent = delegate{};
		public static Action<string> billingNotSupportedEvent = delegate{};
		public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent = delegate{};
		public static Action<string> queryInventoryFailedEvent = delegate{};
		public static Action<string, string> purchaseCompleteAwaitingVerificationEvent = delegate{};
		public static Action<GooglePurchase> purchaseSucceededEvent = delegate{};
		public static Action<string> purchaseFailedEvent = delegate{};
		public static Action<GooglePurchase> consumePurchaseSucceededEvent = delegate{};
		public static Action<string> consumePurchaseFailedEvent = delegate{};
	}

	public class GoogleIAB
	{
		public static bool purchasesPaid = false;
		public static List<GooglePurchase> ownedPurchases = new List<GooglePurchase>();

		public static void init(string publicKey)
		{
			// Ignores publicKey and always reports billing supported, whereas the plug-in connects
			// to the device's store and can raise billingNotSupportedEvent.
			Engine.Post(delegate { GoogleIABManager.billingSupportedEvent(); });
		}

		public static void queryInventory(string[] skus)
		{
			List<GooglePurchase> purchases = new List<GooglePurchase>(ownedPurchases);
			List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
				skuInfos.Add(new GoogleSkuInfo { productId = sku });
			Engine.Post(delegate { GoogleIABManager.queryInventorySucceededEvent(purchases, skuInfos); });
		}

		public static void purchaseProduct(string sku)
		{
			if (owned(sku) != null)
			{
				Engine.Post(delegate { GoogleIABManager.purchaseFailedEvent("Unable to buy item (response: 7:Item Already Owned)"); });
				return;
			}
			if (!purchasesPaid)
			{
				Engine.Post(delegate { GoogleIABManager.purchaseFailedEvent("User canceled. (response: -1005:User cancelled)"); });
				return;
			}
			// Only productId is filled; the plug-in's purchases also carry store data such as the
			// order ID and purchase token.
			GooglePurchase purchase = new GooglePurchase { productId = sku };
			ownedPurchases.Add(purchase);
			// No signature: the stand-in holds no key.
			Engine.Post(delegate { GoogleIABManager.purchaseCompleteAwaitingVerificationEvent(purchase.ToString(), ""); });
			Engine.Post(delegate { GoogleIABManager.purchaseSucceededEvent(purchase); });
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase purchase = owned(sku);
			if (purchase == null)
			{
				Engine.Post(delegate { GoogleIABManager.consumePurchaseFailedEvent("Item not owned: " + sku); });
				return;
			}
			ownedPurchases.Remove(purchase);
			Engine.Post(delegate { GoogleIABManager.consumePurchaseSucceededEvent(purchase); });
		}

		static GooglePurchase owned(string sku)
		{
			return ownedPurchases.Find(delegate(GooglePurchase p) { return p.productId == sku; });
		}
	}

	public class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(JsonConvert.SerializeObject(obj));
		}
	}
}
