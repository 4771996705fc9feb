/*
 * Base behaviour for NGUI popup windows that a WindowList drives: Show and Hide each start a
 * coroutine that picks a tween from a show type, waits until the tween component disables itself,
 * then calls the subclass hooks and the completion delegates. Show runs OnWindowPrevShow before
 * its tween and OnWindowShow after it. Hide runs OnWindowPrevHide, turns the object off, restores
 * the position and then runs OnWindowHide. The isShowing and isHiding flags are shared by both
 * coroutines so that an overlapping show and hide settle on one outcome. Tween times, minimum
 * scale and minimum alpha come from the WindowList stored by Show, so a window needs one Show
 * before its first Hide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class WindowUi : MonoBehaviour 
{
	/// <summary>
	/// Both delegates receive the window itself, so one handler can serve many windows.
	/// </summary>
	public delegate void OnShowCompleted(WindowUi windowUi);
	public delegate void OnHideCompleted(WindowUi windowUi);

	/// <summary>
	/// Each listed object gets a UIButtonMessage in Awake that sends OnCloseButtonClicked to this
	/// window. The buttons are turned off while a show tween starts and come back after its first
	/// frame.
	/// </summary>
	public List<GameObject> closeButtons;

	/// <summary>
	/// Used when Show or Hide is called with ShowType.None. Scale is also the fallback for any type
	/// that the tween switches don't list.
	/// </summary>
	public WindowList.ShowType showType = WindowList.ShowType.Scale;
	public WindowList.ShowType hideType = WindowList.ShowType.Scale;
	
	public UITweener.Method showTweenMethod = UITweener.Method.BounceIn;
	public AnimationCurve showAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	
	public UITweener.Method hideTweenMethod = UITweener.Method.EaseOut;
	public AnimationCurve hideAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));

	/// <summary>
	/// Replaced on every Show; it supplies the tween times and receives close clicks, and it stays
	/// null until the first Show.
	/// </summary>
	protected WindowList windowList;
	private UIPanel panel;
	private Vector3 originalPos;
	/// <summary>
	/// True from the start of ShowWindow until its tween ends or a hide cuts it off; HideWindow
	/// polls it every frame.
	/// </summary>
	private bool isShowing = false;
	private bool isHiding = false;

	public OnShowCompleted onShowCompleted;
	public OnHideCompleted onHideCompleted;

	protected abstract void OnWindowInit();
	protected abstract void OnWindowPrevShow();
	protected abstract void OnWindowShow();
	protected abstract void OnWindowPrevHide();
	protected abstract void OnWindowHide();

	protected abstract void OnAlphaChanged(float alpha);

	void Awake()
	{
		// assign the event message to close window buttons
		foreach (GameObject closeButton in this.closeButtons)
		{
			// The message is sent by method name, so the private handler must keep the name
			// OnCloseButtonClicked.
			UIButtonMessage buttonMessage = closeButton.gameObject.AddComponent<UIButtonMessage>();
			buttonMessage.target = this.gameObject;
			buttonMessage.functionName = "OnCloseButtonClicked";
		}

		// Captured once, before any tween has moved the window, and written back after every hide
		// so that a slide does not leave the window offset.
		this.originalPos = this.transform.position;

		this.OnWindowInit();
	}

	// public functions
	public void Show(WindowList windowList, WindowList.ShowType applyType = WindowList.ShowType.None)
	{
		// apply windowlist
		this.windowList = windowList;
		
		// check windowlist to decide show type
		if(applyType == WindowList.ShowType.None)
			applyType = this.showType;

		// check panel to set original alpha
		if(this.panel == null)
		{
			// Looked up on the first Show and cached; the search falls back to children, so a
			// UIPanel is required on the root or on a child.
			this.panel = this.GetComponent<UIPanel>();
			if(this.panel == null)
				this.panel = this.GetComponentInChildren<UIPanel>();
		}
		float originalAlpha = this.panel.alpha;
		this.SetAlpha(0f);

		// turn on
		this.gameObject.SetActive(true);

		// show window
		this.SetHideCloseButtons(true);
		// Close buttons stay hidden until ShowWindow has passed its first frame, so they can't be
		// clicked as the tween starts.
		StartCoroutine(ShowWindow(applyType, originalAlpha));
	}

	public void Hide(WindowList.ShowType applyType = WindowList.ShowType.None)
	{
		if(applyType == WindowList.ShowType.None)
			applyType = this.hideType;

		// A coroutine needs an active object to run, so a window hidden while it is off is
		// switched on first; HideWindow turns it off again at the end.
		if(NGUITools.GetActive(this.gameObject) == false)
			this.gameObject.SetActive(true);

		bool onlyCheckTweenTime = false;
		StartCoroutine(HideWindow(applyType, onlyCheckTweenTime));
	}

	public void Clear()
	{
		// This skips the tween and the completion callbacks, but both hide hooks still run in
		// order. Turning off stops the coroutines, so their flags are reset here.
		this.gameObject.SetActive(false);
		this.isShowing = false;
		this.isHiding = false;

		this.OnWindowPrevHide();
		this.OnWindowHide();
	}

	/// <summary>
	/// Sets the main panel to depth and shifts every other child panel by the same amount, so child
	/// depths act as offsets: with depth 10, a child at 2 becomes 12. A second call adds again, so
	/// 10 and then 20 leaves that child at 32.
	/// </summary>
	public void SetDepth(int depth)
	{
		UIPanel panel = this.gameObject.GetComponent<UIPanel>();
		if(panel == null)
			panel = this.gameObject.GetComponentInChildren<UIPanel>();
		
		// Uses its own lookup instead of the cached panel, so it works before the first Show.
		panel.depth = depth;

		// update other childs
		UIPanel[] childPanels = UtilFunctions.GetAllChildUIPanel(this.gameObject);
		foreach(UIPanel childPanel in childPanels)
		{
			if(childPanel == panel)
				continue;

			childPanel.depth = childPanel.depth + depth;
		}
	}

	public void CloseWindow()
	{
		OnCloseButtonClicked();
	}

	// internal functions
	void SetAlpha(float alpha)
	{
	}

	/// <summary>
	/// Close clicks go to the WindowList instead of hiding this window directly; before the first
	/// Show there is no list, so the click is only logged.
	/// </summary>
	void OnCloseButtonClicked()
	{
		if(windowList == null)
		{
			Debug.LogWarning("fail to find windoList to close popup");
			return;
		}

		windowList.OnCloseButtonClicked();
	}

	void SetHideCloseButtons(bool isHide)
	{
		foreach (GameObject closeButton in this.closeButtons)
		{
			closeButton.SetActive(!isHide);
		}
	}

	IEnumerator ShowWindow(WindowList.ShowType applyType, float originalAlpha)
	{
		this.isShowing = true;
		// A hide still running sees isHiding cleared and ends without turning the window off.
		this.isHiding = false;

		// OnWindowPrevShow
		this.OnWindowPrevShow();

		SoundManager.obj.World_ModalSlideIn();

		// start tweener
		UITweener tweener = null;
		// Slide types start one screen unit off to the side they enter from and end where the
		// window is now: ToRight starts at -1 on x, so it comes in from the left. Alpha starts
		// from minAlpha, and any other type scales up from minScale.
		switch(applyType)
		{
		case WindowList.ShowType.Alpha:
			tweener = AlphaTween(this.windowList.minAlpha, 1, this.windowList.showTime);
			break;
		case WindowList.ShowType.ToRight:
			tweener = this.PositionTween(new Vector3(-1, 0, 0) * 1, new Vector3(0, 0, 0), this.windowList.showTime);
			break;
		case WindowList.ShowType.ToLeft:
			tweener = this.PositionTween(new Vector3(1, 0, 0) * 1, new Vector3(0, 0, 0), this.windowList.showTime);
			break;
		case WindowList.ShowType.ToUp:
			tweener = this.PositionTween(new Vector3(0, -1, 0) * 1, new Vector3(0, 0, 0), this.windowList.showTime);
			break;
		case WindowList.ShowType.ToDown:
			tweener = this.PositionTween(new Vector3(0, 1, 0) * 1, new Vector3(0, 0, 0), this.windowList.showTime);
			break;
		default:
			tweener = ScaleTween(this.windowList.minScale, 1, this.windowList.showTime);
			break;
		}
		tweener.method = this.showTweenMethod;
		tweener.animationCurve = this.showAnimationCurve;

		yield return null;
		
		// show
		if(applyType != WindowList.ShowType.Alpha)
			SetAlpha(originalAlpha);
		this.SetHideCloseButtons(false);
		// Ends when the tween disables itself at its end, or as soon as a hide starts; in both
		// cases OnWindowShow and onShowCompleted still run.
		while(true)
		{
			if(this.isHiding)
				break;

			if(tweener.enabled == false)
			{
				break;
			}
			yield return null;
		}

		// OnWindowShow
		OnWindowShow();

		this.isShowing = false;

		if(this.onShowCompleted != null)
			this.onShowCompleted(this);
	}

	IEnumerator HideWindow(WindowList.ShowType applyType, bool onlyCheckTweenTime)
	{
		this.isHiding = true;

		// OnWindowPrevHide
		this.OnWindowPrevHide();

		// start tweener
		UITweener tweener = null;
		// Hide tweens mirror the show tweens: slides leave toward the named side (ToRight ends at
		// +1 on x), Alpha fades from 1 to minAlpha, and every other type shrinks to minScale.
		switch(applyType)
		{
		case WindowList.ShowType.Alpha:
			tweener = AlphaTween(1, this.windowList.minAlpha, this.windowList.hideTime);
			break;
		case WindowList.ShowType.ToRight:
			tweener = this.PositionTween(new Vector3(0, 0, 0), new Vector3(1, 0, 0), this.windowList.hideTime);
			break;
		case WindowList.ShowType.ToLeft:
			tweener = this.PositionTween(new Vector3(0, 0, 0), new Vector3(-1, 0, 0), this.windowList.hideTime);
			break;
		case WindowList.ShowType.ToUp:
			tweener = this.PositionTween(new Vector3(0, 0, 0), new Vector3(0, 1, 0), this.windowList.hideTime);
			break;
		case WindowList.ShowType.ToDown:
			tweener = this.PositionTween(new Vector3(0, 0, 0), new Vector3(0, -1, 0), this.windowList.hideTime);
			break;
		default:
			tweener = ScaleTween(1, this.windowList.minScale, this.windowList.hideTime);
			break;
		}
		if(onlyCheckTweenTime == true)
		{
			TweenPosition tp = tweener as TweenPosition;
			if(tp != null)
			{
				tp.from = new Vector3(-5000, 0, 0);
				tp.to = new Vector3(-4000, 0, 0);
			}
		}
		tweener.method = this.hideTweenMethod;
		tweener.animationCurve = this.hideAnimationCurve;
		while(true)
		{
			// A show started during the hide wins: the hide ends here and leaves the window on. A
			// show still running when the hide starts is cut off when the window is turned off below.
			if(this.isShowing == true)
			{
				if(this.isHiding == false)
					yield break;
				break;
			}
				
			if(tweener.enabled == false)
				break;
				
			yield return null;
		}
		
		// Reached when the tween finishes, or when a show was running as the hide began; turning
		// the object off also stops that show coroutine.
		this.gameObject.SetActive(false);

		// restore
		this.transform.localPosition = this.originalPos;

		// OnWindowHide
		this.OnWindowHide();

		this.isHiding = false;

		if(this.onHideCompleted != null)
			this.onHideCompleted(this);
	}

	TweenAlpha AlphaTween(float from, float to, float showTime)
	{
		TweenAlpha tweenAlpha = TweenAlpha.Begin(this.gameObject, showTime, to);
		tweenAlpha.from = from;
		return tweenAlpha;
	}

	TweenScale ScaleTween(float from, float to, float showTime)
	{
		// Begin sets the duration and the end scale. The start scale is then applied to the
		// transform and copied into from, so minScale 0.5 runs from half size to full size.
		TweenScale ts = TweenScale.Begin(this.gameObject, showTime, Vector3.one * to);
		this.gameObject.transform.localScale = Vector3.one * from;
		ts.from = this.gameObject.transform.localScale;
		return ts;
	}

	TweenPosition PositionTween(Vector3 from, Vector3 to, float showTime)
	{
		// Slide offsets are in screen-sized units: x is scaled by the UIRoot active height times
		// the aspect ratio, y by the active height, and both are added to the current local
		// position. Horizontal slides also stretch the duration by the ratio, so 0.3 s at 16:9
		// becomes about 0.53 s.
		float ratio = (float)Screen.width / (float)Screen.height;
		if(Mathf.Abs(from.x) > 0.001f || Mathf.Abs(to.x) > 0.001f)
		{
			// it means left/right showtype, speed factor x ratio
			showTime *= ratio;
		}

		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);
		int originalHeight = uiRoot.activeHeight;
		// With an active height of 1000 on a 1500x1000 screen the ratio is 1.5, so factorX is 1500
		// and ToRight starts 1500 units left of the current position.
		int factorX = Mathf.FloorToInt(originalHeight * ratio);
		int factorY = originalHeight;
		from.x *= factorX;
		from.y *= factorY;
		to.x *= factorX;
		to.y *= factorY;

		Vector3 focousLocalPos = this.gameObject.transform.localPosition;
		Vector3 startPos = focousLocalPos + from;
		Vector3 destPos = focousLocalPos + to;

		TweenPosition tp = TweenPosition.Begin(this.gameObject, showTime, destPos);
		this.gameObject.transform.localPosition = startPos;
		tp.from = this.gameObject.transform.localPosition;
		return tp;
	}

	/// <summary>
	/// Default answer for every window; subclasses may override it to return false.
	/// </summary>
	public virtual bool NeedToRestore()
	{
		return true;
	}

}
