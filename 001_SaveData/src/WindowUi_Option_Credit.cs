/*
 * Credits window that scrolls itself. The scroll view's starting position and clip range are
 * captured once at init and restored on every show. A position tween then plays from its beginning
 * to auto-scroll while dragging is disabled. Clicking the drag panel stops the tween and hands
 * scrolling to the user.
 */
using UnityEngine;

public class WindowUi_Option_Credit : WindowUi
{
    public UIScrollView scrollView;
    public UIDragScrollView dragScrollView;
    public UITweener posTweener;
    public Vector3 initScrollViewPos;
    public Vector4 initScrollViewClipRange;

    protected override void OnWindowInit()
    {
        // Captured once, so every show restarts the credits from the same spot.
        initScrollViewPos = scrollView.transform.localPosition;

        UIPanel panel = scrollView.GetComponent<UIPanel>();
        initScrollViewClipRange = panel.clipRange;
    }

    protected override void OnWindowPrevShow()
    {
        scrollView.transform.localPosition = initScrollViewPos;
        UIPanel panel = scrollView.GetComponent<UIPanel>();
        panel.clipRange = initScrollViewClipRange;
        scrollView.Scroll(0.0f);
        // Dragging stays off during the auto-scroll, so the tween and the user don't move the view
        // at once.
        dragScrollView.enabled = false;
        posTweener.ResetToBeginning();
        posTweener.PlayForward();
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

    /// <summary>
    /// After this click the tween stays disabled until the next show resets it.
    /// </summary>
    void OnDragPannelClicked()
    {
        if (posTweener.enabled)
        {
            posTweener.enabled = false;
        }
        dragScrollView.enabled = true;
    }
}
