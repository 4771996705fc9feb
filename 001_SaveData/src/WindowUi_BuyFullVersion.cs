/*
 * Opens the store page for the full version: the plugin's bundle id, minus a trailing "Free"
 * suffix, is appended to the Android market prefix and passed to Application.OpenURL. The window
 * lifecycle hooks do nothing.
 */
using UnityEngine;

public class WindowUi_BuyFullVersion : WindowUi
{
	private const string iOSAppStoreURLFormat = "itms-apps://itunes.apple.com/app/id";
	private const string androidMarketURLFormat = "market://details?id=";
	private const string windowsPhoneMarketURLFormat = "http://windowsphone.com/s?appId=";

	private string storeUrl
	{
		get
		{
			var bundleId = MonoSingleton<PuzzleBreakerPlugin>.Instance.bundleId;
			if(!string.IsNullOrEmpty(bundleId))
			{
				var freePos = bundleId.LastIndexOf("Free");
				// Cut from the last "Free" on, e.g. "com.game.appFree" becomes "com.game.app"; an
				// id starting with "Free" (position 0) is kept whole.
				if(freePos > 0)
				{
					bundleId = bundleId.Substring(0, freePos);
				}
			}

			bundleId = androidMarketURLFormat + bundleId;
			return bundleId;
		}
	}

	public void OnBuyClicked()
	{
		var url = storeUrl;
		Debug.Log("buy url: " + url);
		if(!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
	}

	protected override void OnWindowInit()
	{
	}

	protected override void OnWindowPrevShow()
	{
	}

	protected override void OnWindowShow()
	{
	}

	protected override void OnWindowPrevHide()
	{
	}

	protected override void OnWindowHide()
	{
	}

	protected override void OnAlphaChanged(float alpha)
	{
	}
}
