// Stand-in for Unibill's PurchaseEvent: a completed purchase with its receipt.
public class PurchaseEvent
{
	public PurchaseEvent(PurchasableItem item, string receipt)
	{
		PurchasedItem = item;
		Receipt = receipt;
	}

	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }
}
