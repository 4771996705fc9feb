/*
 * Wraps the Unibiller store in a singleton with a single pending purchase. Start subscribes to the
 * store events and initialises it. After the store reports ready, previous transactions are
 * restored. A purchase runs in order: Purchase checks readiness and product id, the game server is
 * pinged, one frame passes, Unibiller starts the purchase, and onPurchaseComplete either asks the
 * server to validate the receipt or reports success directly. Every failure path ends in the same
 * stored callback with false. The callback, product id and purchased item live in fields, so a
 * second Purchase before the first finishes replaces the first one's callback.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class Billing : MonoSingleton<Billing>
{
	private const float testWaitTime = 2f;
	private const float purchaseFailWaitTime = 0.5f;

	/// <summary>
	/// Set by onInitialised; true only after a non-critical ready result.
	/// </summary>
	private bool initialized = false;
	private string productIdToPurchase;
	private PurchaseResultCallbackFunc purchaseCallBack;
	private PurchasableItem lastPurchaseItem;


	public delegate void PurchaseResultCallbackFunc(bool isSuccess, PurchasableItem item);

	/// <summary>
	/// Needs both this class's own flag and the store's state, so a critical init error keeps
	/// purchases blocked even if the store reports initialised.
	/// </summary>
	public bool isReady { get { return initialized && Unibiller.Initialised; } }


	protected override void OnSingletoneCreated ()
	{
	}
	
	protected override void OnSingletoneWillDelete ()
	{
	}

	private void Start()
	{
		Unibiller.onBillerReady += onInitialised;
		Unibiller.onPurchaseCancelled += onPurchaseCancelled;
		Unibiller.onPurchaseCompleteEvent += onPurchaseComplete;
		Unibiller.onPurchaseFailed += onPurchaseFailed;
		Unibiller.onPurchaseRefunded += onPurchaseRefunded;
		Unibiller.onTransactionsRestored += onTransactionsRestored;

		try{
			Unibiller.Initialise();
		}catch(System.Exception ex){
			Debug.LogWarning("Billing> init error: " + ex.ToString());
		}
	}

	public bool IsGooglePlayMarket()
	{
		return Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.GooglePlay;
	}
	

	/// <summary>
	/// Returns an empty string when the store is not ready, when reading items throws, or when no
	/// item has the given id; otherwise the store's localized price text for the first matching id.
	/// </summary>
	public string LocalizedPrice(string productId)
	{
		if(!isReady){
			Debug.LogWarning("Billing> did not initialized.");
			return string.Empty;
		}

		try{
			PurchasableItem[] items = Unibiller.AllPurchasableItems;

			foreach(var item in items){
				if(item.Id == productId){
					return item.localizedPriceString;
				}
			}
		}catch(System.Exception ex){
			Debug.LogWarning("Billing> LocalizedPrice error \n" + ex.ToString());
			return string.Empty;
		}

		Debug.LogWarning("Billing> invalid product id: " + productId);
		return string.Empty;
	}

	
	//액션이 완료되면 callBack은 대신 안불러줌
	public void Purchase(string productId, PurchaseResultCallbackFunc callBackFn)
	{
		Debug.Log(string.Format("Billing> purchase: {0}", productId));

		// Stored before the checks so that the delayed failure coroutine below can report to this
		// caller.
		purchaseCallBack = callBackFn;
		productIdToPurchase = productId;

		if(!isReady){
			Debug.LogWarning("Billing> did not initialized.");
			StartCoroutine(PurchaseFailCallBackOnNextTick(purchaseFailWaitTime));
			return;
		}

		if(!IsPurchasableItem(productId)){
			Debug.LogWarning(string.Format("Billing> unregistered item: {0}", productId));
			StartCoroutine(PurchaseFailCallBackOnNextTick(purchaseFailWaitTime));
			return;
		}

		// With receipt checking off, the method only logs; no purchase starts and the callback is
		// not invoked.
		if(GameData.Instance.gameServerSetting.enableReceiptCheck){
			//server check
			MonoSingleton<GameServer>.Instance.CheckGameServerAlive(OnCheckDone);
		}
		else{
			Debug.LogWarning("Billing> no purchase on offline.");
		}
	}

	
	/// <summary>
	/// Matches the game server's response signature; a missing response or an unsuccessful one both
	/// count as the server being down.
	/// </summary>
	private void OnCheckDone(bool recvResponse, bool success, object data)
	{
		if(!recvResponse || !success){
			Debug.LogWarning(string.Format("Billing> server non-alive.. response: {0}, success: {1}", recvResponse, success));
			StartCoroutine(PurchaseFailCallBackOnNextTick(purchaseFailWaitTime));
			return;
		}

		StartCoroutine(StartPurchase());
	}

	
	private IEnumerator StartPurchase()
	{
		//UI가 보일 시간을 준다.
		yield return null;

		Unibiller.initiatePurchase(productIdToPurchase);
	}
	
	
	private bool IsPurchasableItem(string productId)
	{
		try{
			PurchasableItem[] items = Unibiller.AllPurchasableItems;
			foreach(var item in items){
				if(item.Id == productId){
					return true;
				}
			}		
		}catch(System.Exception ex){
			Debug.LogWarning("Billing> IsPurchasableItem error \n" + ex.ToString());
		}

		return false;
	}


	
	/// <summary>
	/// Reports failure with a null item after at least one frame, then keeps waiting until the
	/// summed frame times reach waitTime. At 60 frames per second, 0.5 s is about 30 frames; a wait
	/// of 0 still returns after one frame, because the first yield comes before the check.
	/// </summary>
	private IEnumerator PurchaseFailCallBackOnNextTick(float waitTime)
	{
		var timer = 0f;
		while(true){
			yield return null;
			timer += Time.deltaTime;
			if(timer >= waitTime) break;
		}

		if(purchaseCallBack != null){
			purchaseCallBack(false, null);
		}
	}

	/// <summary>
	/// Any result other than CRITICAL_ERROR counts as ready and triggers a restore of earlier
	/// transactions.
	/// </summary>
	private void onInitialised(UnibillState result)
	{
		if(result == UnibillState.CRITICAL_ERROR)
		{
			initialized = false;
			Debug.LogWarning("Billing> Fail to initialize the billing...");
		}
		else
		{
			initialized = true;
			Debug.Log(string.Format("Billing> initialized... purchasable item count: {0}", Unibiller.AllPurchasableItems.Length));

			Debug.Log("Billing> restore");
			Unibiller.restoreTransactions();
		}
	}


	private void onPurchaseCancelled(PurchasableItem item)
	{
		Debug.Log(string.Format("Billing> purchase cancelled: {0}", item.Id));
		StartCoroutine(PurchaseFailCallBackOnNextTick(0f));
	}

	/// <summary>
	/// The item is kept in lastPurchaseItem so that the asynchronous receipt check can report it
	/// later. It is cleared after each report.
	/// </summary>
	private void onPurchaseComplete(PurchaseEvent purchaseEvent)
	{
		Debug.Log(string.Format("Billing> purchase success: {0}", purchaseEvent.PurchasedItem.Id));
		lastPurchaseItem = purchaseEvent.PurchasedItem;

		if(GameData.Instance.gameServerSetting.enableReceiptCheck){
			// An empty receipt with checking on is reported as a failure with the item, not
			// retried.
			if( !string.IsNullOrEmpty(purchaseEvent.Receipt)){
				MonoSingleton<GameServer>.Instance.CheckReceiptValidate(purchaseEvent.Receipt, onPurchaseReceiptVerifyDone);
				return;
			}
			MonoSingleton<InformMessage>.Instance.Show("Billing> no receipts...");

			if(purchaseCallBack != null){
				purchaseCallBack(false, lastPurchaseItem);
			}

			lastPurchaseItem = null;
			return;
		}

		if(purchaseCallBack != null){
			purchaseCallBack(true, lastPurchaseItem);
		}

		lastPurchaseItem = null;
	}

	/// <summary>
	/// Success needs both a successful flag and non-null data; the recvResponse flag does not enter
	/// the result.
	/// </summary>
	private void onPurchaseReceiptVerifyDone(bool recvResponse, bool success, object recvData)
	{
		bool result = false;
		if(success && recvData != null){
			result = true;
		}

		Debug.Log(string.Format("Billing> verify receipt success: {0}", result));

		if(purchaseCallBack != null){
			purchaseCallBack(result, lastPurchaseItem);
		}

		lastPurchaseItem = null;
	}


	/// <summary>
	/// Appends every error the store currently lists, one per line, to the warning.
	/// </summary>
	private void onPurchaseFailed(PurchasableItem item)
	{
		StringBuilder builder = new StringBuilder();
		builder.AppendFormat("Billing> purchase fail: {0}", item.Id);
		
		UnibillError[] errors = Unibiller.Errors;
		foreach(var error in errors){
			builder.AppendLine();
			builder.Append(error.ToString());
		}

		Debug.LogWarning(builder.ToString());
		StartCoroutine(PurchaseFailCallBackOnNextTick(0f));
	}


	private void onPurchaseRefunded(PurchasableItem item)
	{
		Debug.Log(string.Format("Billing> purchase refunded: {0}", item.Id));
		StartCoroutine(PurchaseFailCallBackOnNextTick(0f));
	}


	private void onTransactionsRestored(bool restored)
	{
		Debug.Log(string.Format("Billing> purchase restored: {0}", restored));
	}
}
