/*
 * One day cell of the daily reward grid: shows the day number, icon sprite and "x" plus count,
 * keeps day for SelectDay's comparisons, toggles a selection marker, and dims its three widgets to
 * alpha 0.3 when disabled.
 */
using UnityEngine;

public class WindowUi_DailyRewardItem : MonoBehaviour
{
	public UISprite iconUi;
	public UILabel dayUi;
	public UILabel countUi;
	public UISprite selectedUi;

	public int day { get; private set; }
	
	public void SetInfo(DailyRewardData.ItemInfo rewardData)
	{
		SetInfo(rewardData.day, rewardData.spriteName, rewardData.rewardCountMin);
	}

	public void SetInfo(int _day, string iconSprite, int count)
	{
		day = _day;
		iconUi.spriteName = iconSprite;
		dayUi.text = day.ToString();
		countUi.text = "x" + count;
	}

	public void SetSelected(bool selected)
	{
		selectedUi.gameObject.SetActive(selected);
	}
	
	public void SetEnable(bool enable)
	{
		float alpha = enable ? 1f : 0.3f;
		iconUi.alpha = alpha;
		dayUi.alpha = alpha;
		countUi.alpha = alpha;
	}
}
