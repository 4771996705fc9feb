/*
 * A test panel for banner and interstitial ads. Awake fills two popup lists with the names of
 * every banner size and every screen anchor, and preselects the controller's current size and this
 * panel's position. Choosing a size writes it into the shared AdMobController, while a chosen
 * position stays in this panel. Both only take effect on the next show or hide click, because
 * ShowBanner rebuilds the banner when either differs.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdMobTest : MonoBehaviour
{
	public UIPopupList	bannerSizeList;
	public UIPopupList	bannerPosList;

	/// <summary>
	/// Position passed to every ShowBanner call from this panel; starts at the top centre.
	/// </summary>
	TextAnchor adPos = TextAnchor.UpperCenter;

	void Awake()
	{
		bannerSizeList.items = new List<string>(System.Enum.GetNames(typeof(GADBannerSize)));
		bannerSizeList.value = MonoSingleton<AdMobController>.Instance.bannerSize.ToString();

		bannerPosList.items = new List<string>(System.Enum.GetNames(typeof(TextAnchor)));
		bannerPosList.value = adPos.ToString();
	}

	public void OnBannerCreateClicked()
	{
	}

	public void OnBannerShowClicked()
	{
		MonoSingleton<AdMobController>.Instance.ShowBanner(adPos, true);
	}

	public void OnBannerHideClicked()
	{
		MonoSingleton<AdMobController>.Instance.ShowBanner(adPos, false);
	}
	
	public void OnBannerDestroyClicked()
	{
		MonoSingleton<AdMobController>.Instance.DestroyBanner();
	}
	
	public void OnInterstitialCreateClicked()
	{
	}
	
	public void OnInterstitialShowClicked()
	{
		MonoSingleton<AdMobController>.Instance.ShowInterstitial();
	}
	
	public void OnInterstitialDestroyClicked()
	{
	}


	public void OnBannerSizeSelected()
	{
		var itemName = UIPopupList.current.value;
		// The popup items are the enum's own names, so the selected text parses back to the same
		// member.
		var itemVal = System.Enum.Parse(typeof(GADBannerSize), itemName);

		if(itemVal != null)
		{
			MonoSingleton<AdMobController>.Instance.bannerSize = (GADBannerSize)itemVal;
		}
	}

	public void OnBannerPosSelected()
	{
		var itemName = UIPopupList.current.value;
		var itemVal = System.Enum.Parse(typeof(TextAnchor), itemName);
		
		if(itemVal != null)
		{
			adPos = (TextAnchor)itemVal;
		}
	}

	public void OnCloseClicked()
	{
		Destroy(gameObject);
	}
}
