// Stand-in for the web-view plug-in: shows no page; logs the URL it is asked to load.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> callback;
	public string url;
	public bool visible;

	public void Init(Action<string> callback)
	{
		this.callback = callback;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void LoadURL(string url)
	{
		this.url = url;
		Debug.Log("WebViewObject.LoadURL(\"" + url + "\")");
	}

	public void SetVisibility(bool visible)
	{
		this.visible = visible;
	}
}
