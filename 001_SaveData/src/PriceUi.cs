/*
 * Shows a price as a number next to a currency icon chosen from the price type. Each SetPrice
 * overload sets the number, shows the icon and picks its sprite. The local cash variant shows the
 * number alone.
 */
using UnityEngine;

// 1,000, 숫자 이미지와 이미지들의 구성을 보여주는 UI
[RequireComponent(typeof(NumberWithImage))]
public class PriceUi : MonoBehaviour {
	private const string goldSpriteName = "playerInfo_icon_gold";
	private const string diamondSpriteName = "playerInfo_icon_diamond";
	private const string cashSpriteName = "currency_dollar_red";

	public NumberWithImage image;

	// Use this for initialization
	void Start () {
		// The inspector field takes priority, and RequireComponent guarantees a component to fall
		// back on.
		if(image == null) {
			image = GetComponent<NumberWithImage>();
		}
	}

    public void SetPrice(ConstTable.PriceType priceType, int price)
    {
        image.SetNumber(price);
        image.ShowSprite(true);
        RefreshSprite(priceType);
    }

	public void SetPrice(ConstTable.PriceType priceType, float price) {
		image.SetNumber(price);
		image.ShowSprite(true);
		RefreshSprite(priceType);
	}

	// cash를 세팅
	public void SetPrice(ConstTable.PriceType priceType, string price) {
		image.SetNumber(price);
		image.ShowSprite(true);
		RefreshSprite(priceType);
	}

	// 다른 나라에서 보여질 가격을 보여주도록 합니다.
	public void SetLocalCashPrice(string price) {
		image.SetNumber(price);
		image.ShowSprite(false);
	}

	private void RefreshSprite(ConstTable.PriceType priceType) {
		// A type outside the three cases passes an empty sprite name.
		string spriteName = string.Empty;
		switch(priceType) {
		case ConstTable.PriceType.Gold: 
			spriteName = goldSpriteName;
			break;
		case ConstTable.PriceType.Diamond:
			spriteName = diamondSpriteName;
			break;
		case ConstTable.PriceType.Cash:
			spriteName = cashSpriteName;
			break;
		}
		image.SetSprite(spriteName);
	}
}
