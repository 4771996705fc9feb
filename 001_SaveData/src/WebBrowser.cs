/*
 * Wraps a WebViewObject that lives on its own GameObject. Open sets its margins, loads the url and
 * makes it visible, and Close destroys it and clears the reference. The init callback only logs
 * the message it receives.
 */
using UnityEngine;

public class WebBrowser {
	private WebViewObject	webViewObject;

	public WebBrowser ()
	{
	}

	public void Open(string url, int left, int top, int right, int bottom)
	{
		// A new GameObject is created on every call; Close destroys it again.
		webViewObject = (new GameObject("WebView")).AddComponent<WebViewObject>();
		webViewObject.Init(OnInitCallBack);
		webViewObject.SetMargins(left, top, right, bottom);
		webViewObject.LoadURL(url);
		webViewObject.SetVisibility(true);
	}

	private void OnInitCallBack(string msg)
	{
		Debug.Log(string.Format("webView> {0}", msg));
	}

	public void Close()
	{
		if(webViewObject != null)
		{
			Object.Destroy(webViewObject.gameObject);
			webViewObject = null;
		}
	}


}
