// Stand-in for the AdMob plug-in's interstitial: there are no ads here; it logs what it is asked and answers at once.
using System;
using UnityEngine;

public class GoogleMobileAdInterstitial
{
	public Action<bool> OnLoaded;
	public Action OnClosed;
	bool loaded;

	public void Load()
	{
		loaded = true;
		Debug.Log("AdMob interstitial loaded");
		if(OnLoaded != null)
			OnLoaded(true);
	}

	public void Show()
	{
		if(!loaded)
			return;
		loaded = false;
		Debug.Log("AdMob interstitial shown");
		Debug.Log("AdMob interstitial closed");
		if(OnClosed != null)
			OnClosed();
	}
}
