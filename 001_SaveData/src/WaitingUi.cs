/*
 * Shows a waiting indicator for a set time. Show activates the object, plays every child tweener
 * forward and starts a coroutine that counts frame time up to waitTime. If the time runs out, the
 * optional callback fires. Hide during the wait only sets a flag, so the coroutine ends early
 * without calling it. In both cases onHide is raised and the object is deactivated.
 */
using UnityEngine;
using System.Collections;

public class WaitingUi : MonoBehaviour {
	public delegate void OnHide();
	public event OnHide onHide;

	UITweener[] uiTweeners;
	bool initialized = false;
	bool isShowing = false;
	bool needToBreakToShow = false;

	public void Start()
	{
		uiTweeners = gameObject.GetComponentsInChildren<UITweener>();

		// Stays active only if a Show has already started before Start ran.
		if (isShowing == false)
		{
			gameObject.SetActive(false);
		}

		initialized = true;
	}

	public bool Show(float waitTime)
	{
		return Show(waitTime, null);
	}

	public bool Show(float waitTime, System.Action timeOverCallback)
	{
		// After Start, a second Show on an active object returns false and leaves the running wait
		// alone.
		if (initialized && NGUITools.GetActive(gameObject))
		{
			return false;
		}

		gameObject.SetActive(true);

		needToBreakToShow = false;
		StartCoroutine(StartShow(timeOverCallback, waitTime));
		return true;
	}

	public void Hide()
	{
		if (isShowing == false)
		{
			gameObject.SetActive(false);
		}
		else
		{
			needToBreakToShow = true;
		}
	}

	IEnumerator StartShow(System.Action timeOverCallback, float waitTime)
	{
		isShowing = true;

		if (uiTweeners != null && uiTweeners.Length > 0)
		{
			foreach(UITweener t in uiTweeners)
			{
				t.PlayForward();
			}
		}

		float timer = 0;
		while(timer < waitTime)
		{
			yield return null;

			timer += Time.deltaTime;

			if (needToBreakToShow)
			{
				break;
			}
		}

		if (needToBreakToShow == false && timeOverCallback != null)
		{
			timeOverCallback();
		}

		if (onHide != null)
		{
			onHide();
		}

		gameObject.SetActive(false);

		isShowing = false;
	}
}
