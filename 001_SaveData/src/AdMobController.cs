using UnityEngine;

/// <summary>
/// Shows and hides a banner of the size that the test screen selects, and shows interstitials.
/// </summary>
public class AdMobController : MonoSingleton<AdMobController>
{
	public System.Action<bool> onInterstitialLoaded;
	public System.Action onInterstitialClosed;

	private GoogleMobileAdBanner banner;
	private GoogleMobileAdInterstitial interstitial;

	/// <summary>
	/// Changed at run time by AdMobTest; reading it needs the controller singleton to exist.
	/// </summary>
	public GADBannerSize bannerSize = GADBannerSize.SMART_BANNER;


	protected override void OnSingletoneCreated ()
	{
	}
	protected override void OnSingletoneWillDelete ()
	{
		DestroyBanner();
	}


	public void ShowBanner(TextAnchor adPos, bool show)
	{
		// A banner is made once for its size and place; another size or place needs a new one.
		if(banner != null && (banner.anchor != adPos || banner.size != bannerSize))
			DestroyBanner();

		if(banner == null)
			banner = new GoogleMobileAdBanner(adPos, bannerSize);

		if(show)
			banner.ShowAd();
		else
			banner.HideAd();
	}
	
	public void DestroyBanner()
	{
		if(banner != null)
		{
			banner.Destroy();
			banner = null;
		}
	}

	public void ShowInterstitial()
	{
		interstitial = new GoogleMobileAdInterstitial();
		interstitial.OnLoaded = OnInterstitialLoaded;
		interstitial.OnClosed = OnInterstitialClosed;
		interstitial.Load();
	}

	void OnInterstitialLoaded(bool success)
	{
		if(onInterstitialLoaded != null)
			onInterstitialLoaded(success);

		if(success)
			interstitial.Show();
	}

	void OnInterstitialClosed()
	{
		interstitial = null;

		if(onInterstitialClosed != null)
			onInterstitialClosed();
	}
}
