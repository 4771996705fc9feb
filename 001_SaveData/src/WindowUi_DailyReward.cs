/*
 * Daily reward window: builds one grid item per day of GameData's daily reward table, counts down
 * the seconds until the next midnight, and claims the reward through GameServer. Items are created
 * once in OnWindowInit; each OnWindowShow recomputes the countdown from the current time shifted
 * by the server's time difference, and Update decrements it once per elapsed second. A claim
 * response closes the window and reports the outcome through InformMessage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WindowUi_DailyReward : WindowUi
{
	public UILabel leftTimeUi;
	public UIScrollView scrollViewUi;
	public UIButton upgradeBtnUi;
	public GameObject itemPrefab;

	private UIGrid gridUi;
	private UILabel upgradeBtnUiText;
	/// <summary>
	/// Seconds left until midnight; the countdown stops once it reaches zero or below.
	/// </summary>
	private double leftTime = 0d;
	private float refreshCheckTimer;
	private List<WindowUi_DailyRewardItem> itemUis = new List<WindowUi_DailyRewardItem>();

	private void Start()
	{
	}

	/// <summary>
	/// Highlights only the item for day and dims the days after it; e.g. day 3 leaves days 1 to 3
	/// at full alpha.
	/// </summary>
	public void SelectDay(int day)
	{
		foreach(var itemUi in itemUis)
		{
			itemUi.SetSelected(itemUi.day == day);
			itemUi.SetEnable(itemUi.day <= day);
		}
	}

	private void SetEnableOfUpgradeButtonUi(bool enable)
	{
		upgradeBtnUi.isEnabled = enable;
		upgradeBtnUiText.alpha = enable ? 1 : 0.5f;
	}

	private void Update()
	{
		if(leftTime > 0d)
		{
			refreshCheckTimer += Time.deltaTime;
			if(refreshCheckTimer >= 1)
			{
				// Subtracting 1 instead of zeroing keeps the leftover fraction, so a long frame is
				// caught up over the next frames.
				refreshCheckTimer -= 1;
				leftTime -= 1;
				leftTimeUi.text = UtilFunctions.SecondsToString(Mathf.FloorToInt((float)leftTime));
			}
		}
	}

	protected override void OnWindowInit()
	{
		gridUi = scrollViewUi.GetComponentInChildren<UIGrid>();
		upgradeBtnUiText = upgradeBtnUi.GetComponentInChildren<UILabel>();

		var itemCount = MonoSingleton<GameData>.Instance.dailyRewardData.Count();
		for(var i = 0; i < itemCount; i++)
		{
			var itemInsObj = NGUITools.AddChild(gridUi.gameObject, itemPrefab);
			var dragScrollView = itemInsObj.GetComponent<UIDragScrollView>();
			dragScrollView.scrollView = scrollViewUi;
			var itemUi = itemInsObj.GetComponent<WindowUi_DailyRewardItem>();
			itemUis.Add(itemUi);
		}

		for(var i = 0; i < itemUis.Count; i++)
		{
			var itemUi = itemUis[i];
			// Days are 1-based: item i shows day i+1, and a day missing from the table hides its
			// item.
			var itemInfo = MonoSingleton<GameData>.Instance.dailyRewardData.FindItemInfo(i+1);
			if(itemInfo == null)
			{
				Debug.LogWarning("fail to find daily reward day: " + (i + 1));
				itemUi.gameObject.SetActive(false);
			}
			else
			{
				itemUi.SetInfo(itemInfo);
			}
		}
	}

	protected override void OnWindowPrevShow()
	{
	}

	protected override void OnWindowShow()
	{
		var baseTime = UtilFunctions.TimeStampToDateTime(UtilFunctions.CurrentTimeStamp())
			.AddSeconds(MonoSingleton<GameServer>.Instance.serverTimeDiff);
		// Midnight that starts the next day; e.g. a baseTime of 22:30:00 gives 5400 seconds left.
		var nextDay = new DateTime(baseTime.Year, baseTime.Month, baseTime.Day, 0, 0, 0).AddDays(1);
		leftTime = (nextDay - baseTime).TotalSeconds;
		// Makes the first Update after showing refresh the label at once.
		refreshCheckTimer = 1;

		gridUi.Reposition();
		scrollViewUi.ResetPosition();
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
	
	public void OnAcceptClicked()
	{
		MonoSingleton<GameServer>.Instance.ReceiveDailyReward(OnCheckDailyReward);
	}
	
	private void OnCheckDailyReward(bool recvResponse, bool success, object recvData)
	{
		CloseWindow();
		
		if(success)
		{
			var msg = string.Format( MonoSingleton<StringTable>.Instance.Get("popup_dailyreward_accepted_and_check"),
				MonoSingleton<MyPlayerInfo>.Instance.dailyRewardAccumulate);
			MonoSingleton<InformMessage>.Instance.Show(msg, 5f);
				
			MonoSingleton<MyPlayerInfo>.Instance.SetDailyRewardReceived( true );
			MonoSingleton<GameServer>.Instance.RequestList(null);
		}
		else
		{
			MonoSingleton<InformMessage>.Instance.Show(MonoSingleton<StringTable>.Instance.Get("popup_dailyreward_fail"), 5f);
		}
	}
}
