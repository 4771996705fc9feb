// Stand-in for Unibill's store front (in-app purchases). There is no store here: every purchase answers unpaid.
using System;
using Unibill.Impl;

public static class Unibiller
{
	public static event Action<UnibillState> onBillerReady;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchasableItem> onPurchaseRefunded;
	public static event Action<bool> onTransactionsRestored;

	public static bool Initialised { get; private set; }
	public static BillingPlatform BillingPlatform { get; private set; }
	public static PurchasableItem[] AllPurchasableItems { get; private set; }
	public static UnibillError[] Errors { get; private set; }

	static Unibiller()
	{
		BillingPlatform = BillingPlatform.UnityEditor;
		AllPurchasableItems = new PurchasableItem[0];
		Errors = new UnibillError[0];
	}

	public static void Initialise()
	{
		Initialised = true;
		if(onBillerReady != null)
			onBillerReady(UnibillState.SUCCESS);
	}

	public static void initiatePurchase(string productId)
	{
		PurchasableItem item = Array.Find(AllPurchasableItems, i => i.Id == productId);
		if(onPurchaseFailed != null)
			onPurchaseFailed(item);
	}

	public static void restoreTransactions()
	{
		if(onTransactionsRestored != null)
			onTransactionsRestored(true);
	}
}
