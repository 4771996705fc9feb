/*
 * One shop row. SetItem fills the icon, the localized title and description, and the price. A
 * click forwards this row to the owning WindowUi_Shop's SelectItem through SendMessage, so Init
 * must set the owner before the row can be clicked.
 */
using UnityEngine;

public class WindowUi_ShopItem : MonoBehaviour
{
	//---------- Static Values,Fields,Properties.
	
	
	
	
	//---------- Values,Fields,Properties.
	public UISprite iconUi;
	public UILabel titleUi;
	public UILabel descUi;
	public PriceUi priceUi;
	
	private WindowUi_Shop showUi;
	
	
	public ShopItemData.ItemInfo itemInfo { get; private set; }
	
	public void Init(WindowUi_Shop showUi)
	{
		this.showUi = showUi;
	}
	
	public void SetItem(ShopItemData.ItemInfo itemInfo)
	{
		this.itemInfo = itemInfo;
		
		iconUi.spriteName = itemInfo.spriteName;
		titleUi.text = MonoSingleton<StringTable>.Instance.Get(itemInfo.stringId_Title);
		descUi.text =  MonoSingleton<StringTable>.Instance.Get(itemInfo.stringId_Desc);

        // Diamond rows show the store's localized cash price for productId, while other rows show
        // priceType with the numeric price.
        if (itemInfo.itemType == ShopItemData.ItemType.Diamond)
        {
            priceUi.SetLocalCashPrice(MonoSingleton<Billing>.Instance.LocalizedPrice(itemInfo.productId));
        }
        else
        {
            priceUi.SetPrice(itemInfo.priceType, itemInfo.price.ToString());
        }
    }
	
	void OnClick()
	{
		showUi.SendMessage("SelectItem", this);
	}
}
