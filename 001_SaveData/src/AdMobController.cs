using UnityEngine;

/// <summary>
/// Holds the banner size that the test screen selects; the show and destroy calls do nothing here.
/// </summary>
public class AdMobController : MonoSingleton<AdMobController>
{
	public System.Action<bool> onInterstitialLoaded;
	public System.Action onInterstitialClosed;

	private GoogleMobileAdBanner banner;

	/// <summary>
	/// Changed at run time by AdMobTest; reading it needs the controller singleton to exist.
	/// </summary>
	public GADBannerSize bannerSize = GADBannerSize.SMART_BANNER;


	protected override void OnSingletoneCreated ()
	{
	}
	protected override void OnSingletoneWillDelete ()
	{
	}


	public void ShowBanner(TextAnchor adPos, bool show)
	{
	}
	
	public void DestroyBanner()
	{
	}

	public void ShowInterstitial()
	{
	}
}
