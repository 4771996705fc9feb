// Stand-in for Unibill's store front (in-app purchases), as on Google Play, the one store the game sells in:
// it reports BillingPlatform.GooglePlay. There is no store here: the products are the rows of
// Resources/CSV/shop sold for cash, priced as the table says, and every purchase answers unpaid
// (onPurchaseFailed). Only a test's own call, PayNextPurchase (visible to the tests alone), makes the next
// purchase complete, with a receipt naming the product.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;
using Unibill.Impl;

[assembly: InternalsVisibleTo("Game.Tests")]

public static class Unibiller
{
	static bool nextPurchasePaid;
	static int orders;

	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseRefunded;
	public static event Action<bool> onTransactionsRestored;

	public static bool Initialised { get; private set; }
	public static PurchasableItem[] AllPurchasableItems { get; private set; }
	public static UnibillError[] Errors { get; private set; }
	public static BillingPlatform BillingPlatform { get; private set; }

	static Unibiller()
	{
		BillingPlatform = BillingPlatform.GooglePlay;
		AllPurchasableItems = new PurchasableItem[0];
		Errors = new UnibillError[0];
	}

	public static void Initialise()
	{
		List<PurchasableItem> items = new List<PurchasableItem>();
		TextAsset table = Resources.Load("CSV/shop") as TextAsset;
		if(table != null) {
			string[] lines = table.text.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			List<string> header = new List<string>(lines[0].Split('\t'));
			int priceType = header.IndexOf("priceType");
			int price = header.IndexOf("price");
			int productId = header.IndexOf("productId");
			for(int i = 1; i < lines.Length; i++) {
				string[] cells = lines[i].Split('\t');
				if(cells.Length == header.Count && string.Equals(cells[priceType].Trim(), "Cash", StringComparison.OrdinalIgnoreCase))
					items.Add(new PurchasableItem(cells[productId].Trim(), "$" + cells[price].Trim()));
			}
		}
		AllPurchasableItems = items.ToArray();
		nextPurchasePaid = false;
		Initialised = true;
		if(onBillerReady != null)
			onBillerReady(UnibillState.SUCCESS);
	}

	public static void initiatePurchase(string productId)
	{
		PurchasableItem item = Array.Find(AllPurchasableItems, i => i.Id == productId);
		bool paid = nextPurchasePaid && item != null;
		nextPurchasePaid = false;
		if(!paid) {
			if(onPurchaseFailed != null)
				onPurchaseFailed(item);
			return;
		}
		string receipt = JsonSerializer.Serialize(new Dictionary<string, object> {
			{ "orderId", "stand-in." + (++orders) },
			{ "productId", item.Id },
			{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
		});
		if(onPurchaseCompleteEvent != null)
			onPurchaseCompleteEvent(new PurchaseEvent(item, receipt));
	}

	public static void restoreTransactions()
	{
		if(onTransactionsRestored != null)
			onTransactionsRestored(true);
	}

	// For tests only: the next purchase is paid.
	internal static void PayNextPurchase()
	{
		nextPurchasePaid = true;
	}
}
