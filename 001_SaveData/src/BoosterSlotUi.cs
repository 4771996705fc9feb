/*
 * Drives a booster slot's selection highlight: selecting shows it at full alpha, and replaying the
 * highlight's tween ends by deselecting the slot.
 */
using UnityEngine;

public class BoosterSlotUi : MonoBehaviour {

	public bool isEnable;
	public BoosterData.BoosterType boosterType;
    public UISprite bgUi;
	public UIButton iconUi;
	public UISprite selectedUi;
	private UITweener tweener;

	private void Awake()
	{
        tweener = selectedUi.GetComponent<UITweener>();
        // When the tween finishes it calls OnTweenEnd, which hides the highlight and so deselects
        // the slot.
        EventDelegate.Set(tweener.onFinished, new EventDelegate.Callback(OnTweenEnd));
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void Reset()
	{
		selectedUi.gameObject.SetActive(false);
	}

	public void SetSelected(bool selected)
	{
		selectedUi.gameObject.SetActive (selected);
        if (selected)
        {
            // Stopping the tween and resetting alpha undoes any partly played tween, so a
            // reselected slot shows fully opaque.
            tweener.enabled = false;
            var selectedWidget = selectedUi.gameObject.GetComponent<UIWidget>();
            selectedWidget.alpha = 1.0f;
        }
    }

    public void StartSelectionHide(bool start)
    {
        tweener.enabled = start;
        if(start)
        {
            tweener.ResetToBeginning();
        }
    }

	public bool IsSelected(){
		// Selection state is kept only in the highlight's active flag.
		return selectedUi.gameObject.activeSelf;
	}

	public void OnTweenEnd()
	{
		SetSelected (false);
	}
}
