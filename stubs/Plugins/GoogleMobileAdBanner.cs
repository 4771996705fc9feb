// Stand-in for the AdMob plug-in's banner: there are no ads here; it logs what it is asked.
using UnityEngine;

public class GoogleMobileAdBanner
{
	public readonly TextAnchor anchor;
	public readonly GADBannerSize size;

	public GoogleMobileAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		this.anchor = anchor;
		this.size = size;
		Debug.Log("AdMob banner created: " + size + " at " + anchor);
	}

	public void ShowAd()
	{
		Debug.Log("AdMob banner shown: " + size + " at " + anchor);
	}

	public void HideAd()
	{
		Debug.Log("AdMob banner hidden: " + size + " at " + anchor);
	}

	public void Destroy()
	{
		Debug.Log("AdMob banner destroyed: " + size + " at " + anchor);
	}
}
