/*
 * Runs the in-game health potion shop popup. Start fills _Health_Potion from the game item table
 * and the player's stock, Potion opens the popup for it, and Buy and Use spend currency or a
 * potion. The static ITEM_SHOP flag is true from PopUpView until the hide tween's EndEvent, and
 * MonsterClick checks it. _Current holds a copy of the shown item, so count changes are written to
 * both it and _Health_Potion.
 */
using UnityEngine;

public class ItemShop : MonoBehaviour
{
	public GameObject	_ShopPopup;
	public LanguageStingToLabel2	_Explain;
	public LanguageStingToLabel2	_Title;
	public UILabel				_Price;
	public UILabel				_EffectValue;
	public UISprite				_PriceType;
	public UISprite				_Buy;
	public UISprite				_Use;

	private WindowUi_Shop shopWindow;

	public enum ItemTable
	{
		id,
		priceType,
		price,
		effectValue,
		title,
		desc_1
	}

	public struct ItemInfo
	{
		public GameItemInfo.ItemType	name		;
		public ItemType price_type	;
		public int		price		;
		public int 		effect_value;
		public string	title		;
		public string	desc_1		;
		public int		cnt			;
	}

	public ItemInfo _Health_Potion;
	public UILabel		_Health_Potion_Cnt;

	/// <summary>
	/// The popup tweens between these two local positions over 0.25 seconds.
	/// </summary>
	private Vector3	HidePos = new Vector3(0,1250,0);
	private Vector3	ViewPos = new Vector3(0,550,0);
	private TweenPosition tween;

	public static bool ITEM_SHOP = false;

	private ItemInfo _Current;

	void Start()
	{
		_ShopPopup.transform.localPosition = HidePos;
		GameItemInfo.ItemInfo itemInfo = MonoSingleton<GameData>.Instance.gameItemInfo.FindItemInfo(GameItemInfo.ItemType.HP_Recharger);
		_Health_Potion.name = itemInfo.itemType;
		// Price types other than Diamond and Gold leave price_type at its default.
		switch(itemInfo.priceType)
		{
		case ConstTable.PriceType.Diamond:
			_Health_Potion.price_type = ItemType.diamond;
			break;
		case ConstTable.PriceType.Gold:
			_Health_Potion.price_type = ItemType.gold;
			break;
		}

		_Health_Potion.price = itemInfo.price;
		_Health_Potion.effect_value = itemInfo.effectValue;
		_Health_Potion.title = itemInfo.titleString;
		_Health_Potion.desc_1 = itemInfo.descString;
		_Health_Potion.cnt = MonoSingleton<MyPlayerInfo>.Instance.GetGameItemCount(_Health_Potion.name);

		_Health_Potion_Cnt.text = _Health_Potion.cnt.ToString();
	}

	void Buy()
	{
		SoundManager.obj.World_ButtonClicked();
		bool isSpendSuccess = false;
		// Currency is spent only when the balance covers the price, and GainItem_Set is called on
		// each successful purchase.
		switch(_Current.price_type)
		{
		case ItemType.diamond:
			if(MonoSingleton<MyPlayerInfo>.Instance.diamond >= _Current.price)
			{
				MonoSingleton<MyPlayerInfo>.Instance.SpendDiamond(_Current.price);
				MonsterManager.obj.GainItem_Set();
				isSpendSuccess = true;
			}
			break;
		case ItemType.gold:
			if(MonoSingleton<MyPlayerInfo>.Instance.gold >= _Current.price)
			{
				MonoSingleton<MyPlayerInfo>.Instance.SpendGold(_Current.price);
				MonsterManager.obj.GainItem_Set();
				isSpendSuccess = true;
			}
			break;
		}
		if(isSpendSuccess == true)
		{
			// A purchase adds one potion, reads back the stored count and restores the Use button
			// that is dimmed at zero.
			if(_Current.name == _Health_Potion.name)
			{
				MonoSingleton<MyPlayerInfo>.Instance.AddGameItemCount(_Current.name, 1);
				_Current.cnt = _Health_Potion.cnt = MonoSingleton<MyPlayerInfo>.Instance.GetGameItemCount(GameItemInfo.ItemType.HP_Recharger);
				_Use.alpha = 1;
				_Health_Potion_Cnt.text = _Health_Potion.cnt.ToString();
			}
		}
		else
		{
			// Too little currency opens the shop window on its Diamond items; when it hides,
			// OnHideShopWindow unsubscribes and shows the popup again.
			shopWindow = MonoSingleton<WindowList>.Instance.Show("ShopWindow", true) as WindowUi_Shop;
			if(shopWindow != null)
			{
				shopWindow.Init(ShopItemData.ItemType.Diamond);
				shopWindow.onHideCompleted += OnHideShopWindow;
			}
		}
	}

	void OnHideShopWindow(WindowUi windowUi)
	{
		shopWindow.onHideCompleted -= OnHideShopWindow;
		_ShopPopup.SetActive(true);
	}

	void Use()
	{
		SoundManager.obj.World_ButtonClicked();
		if(_Current.name == _Health_Potion.name)
		{
			// With no potions nothing is used, but the Use button is still dimmed below.
			if(_Health_Potion.cnt > 0)
			{
				// Heals by the item's effect value, which HP_Recovery caps at the max, then calls
				// HpCrisis.
				PlayerInfo.obj._PlayerHP.HP_Recovery(_Current.effect_value);
				PlayerInfo.obj.HpCrisis();
				MonoSingleton<MyPlayerInfo>.Instance.AddGameItemCount(_Current.name, -1);
				_Current.cnt = _Health_Potion.cnt = MonoSingleton<MyPlayerInfo>.Instance.GetGameItemCount(_Current.name);
				_Health_Potion_Cnt.text = _Health_Potion.cnt.ToString();
			}
		}

		if(_Current.cnt == 0)
		{
			_Use.alpha = .5f;
		}
	}

	public void Potion()
	{
		SoundManager.obj.World_ButtonClicked();
		PopUpSet(_Health_Potion);
	}

	private void PopUpSet(ItemInfo info)
	{
		_Current = info;
		_Explain.stringID = info.desc_1;
		_Title.stringID = info.title;
		// For example, price 50 and effect 30 show "x 50" and "+30".
		_Price.text = "x " + info.price;
		_EffectValue.text = "+" +  info.effect_value;
		// This only dims the Use button; only Buy sets it back to full alpha.
		if(_Current.cnt == 0)
		{
			_Use.alpha = .5f;
		}

		switch (info.price_type) 
		{
		case ItemType.diamond:
			_PriceType.spriteName = "playerInfo_icon_diamond";
			break;
		case ItemType.gold:
			_PriceType.spriteName = "playerInfo_icon_gold";
			break;
		default:
			break;
		}
		PopUpView();
	}

	public void PopUpView()
	{
		ITEM_SHOP = true;
		_ShopPopup.SetActive(true);
		tween = TweenPosition.Begin( _ShopPopup, 0.25f, ViewPos );
		tween.eventReceiver = null;
	}

	public void PopUpHide()
	{
		SoundManager.obj.World_ModalColsed();
		tween = TweenPosition.Begin( _ShopPopup, 0.25f, HidePos );
		// Only the hide tween calls back, so EndEvent deactivates the popup and clears ITEM_SHOP
		// after it slides away.
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "EndEvent";
	}

	void EndEvent()
	{
		_ShopPopup.SetActive(false);
		ITEM_SHOP = false;
	}
}
