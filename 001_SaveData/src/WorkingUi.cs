/*
 * Singleton overlay shown while work is in progress, made of an optional click blocker and a
 * WaitingUi. Each Show overload sets whether the blocker's sprite is drawn and activates this
 * object. It then forwards to WaitingUi.Show with 30 seconds or the given wait time and callback,
 * and returns that call's result. Hide and the WaitingUi's onHide both deactivate this object.
 */
using UnityEngine;

public class WorkingUi : MonoSingleton<WorkingUi> {

	const float defaultWaitTime = 30.0f;

	public GameObject clickBlocker;
	public WaitingUi waitingUi;
	
	UISprite blockSprite = null;

	protected override void OnSingletoneCreated()
	{
	}

	protected override void OnSingletoneWillDelete()
	{
	}

	// Use this for initialization
	void Start () {
		if (clickBlocker)
		{
			blockSprite = clickBlocker.GetComponent<UISprite>();
		}

		waitingUi.onHide += OnHide;

		gameObject.SetActive(false);
	}

	public bool Show(bool showBlockSprite = true)
	{
		if (blockSprite != null)
			blockSprite.enabled = showBlockSprite;

		gameObject.SetActive(true);
		// On false, the WaitingUi was already showing, yet this object has still been activated
		// and the sprite setting applied.
		return waitingUi.Show(defaultWaitTime);
	}

	public bool Show(float waitTime, bool showBlockSprite = true)
	{
		if (blockSprite != null)
			blockSprite.enabled = showBlockSprite;

		gameObject.SetActive(true);
		return waitingUi.Show(waitTime);
	}

	public bool Show(System.Action timeOverCallback, bool showBlockSprite = true)
	{
		if (blockSprite != null)
			blockSprite.enabled = showBlockSprite;

		gameObject.SetActive(true);
		return waitingUi.Show(defaultWaitTime, timeOverCallback);
	}

	public bool Show(float waitTime, System.Action timeOverCallback, bool showBlockSprite = true)
	{
		if (blockSprite != null)
			blockSprite.enabled = showBlockSprite;

		gameObject.SetActive(true);
		return waitingUi.Show(waitTime, timeOverCallback);
	}

	public void Hide()
	{
		waitingUi.Hide();
		gameObject.SetActive(false);
	}

	void OnHide()
	{
		gameObject.SetActive(false);
	}
}
