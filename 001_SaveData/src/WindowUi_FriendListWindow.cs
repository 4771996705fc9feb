/*
 * Window that lists SNS friends, those with the app first and then those without, reusing a pool
 * of row objects. The pool only grows, to the installed plus not-installed count, and unused rows
 * are hidden. Picture handlers are attached to the rows on PrevShow and removed on PrevHide, and
 * each PrevShow rebuilds the list from the current friend data.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowUi_FriendListWindow : WindowUi
{
	public UIScrollView scrollView;
	public UIGrid scrollGrid;
	public GameObject itemPrefab;

	private List<WindowUi_FriendListItem> itemUis = new List<WindowUi_FriendListItem>();

	private void RefreshUi()
	{
		var friendData = MonoSingleton<SNS>.Instance.friendData;
		if(friendData == null)
		{
			foreach (var itemUi in itemUis)
			{
				itemUi.gameObject.SetActive(false);
			}
			return;
		}

		var requiredCount = friendData.installedCount + friendData.notInstalledCount;
		// Negative when the pool is already larger, in which case nothing is created.
		var addCount = requiredCount - itemUis.Count;

		for(var i = 0; i < addCount; i++)
		{
			var itemObj = UtilFunctions.CreatePrefab(itemPrefab, scrollGrid.transform);
			var itemUi = itemObj.GetComponent<WindowUi_FriendListItem>();
			itemUi.Init();
			var dragScrollView = itemObj.GetComponent<UIDragScrollView>();
			dragScrollView.scrollView = scrollView;
			itemUis.Add(itemUi);
		}


		// filledCount counts only the items that were filled. Skipping the player's own entry
		// leaves one extra item, and the loop at the end hides it.
		var filledCount = 0;
		foreach(var f in friendData.installedFriends)
		{
			// Fetched before the self check; a skip does not advance filledCount, so the next
			// friend reuses this row.
			var itemUi = itemUis[filledCount];

			if(f.Value.id == MonoSingleton<MyPlayerInfo>.Instance.id)
			{
				continue;
			}

			itemUi.gameObject.SetActive(true);
			// Whether a heart may be sent now decides if the row is clickable.
			itemUi.SetItem(f.Value.id, f.Value.name, true, friendData.CanSendReqeust(f.Value.id, SaveData.SNS.RequestTimeInfo.RequestType.HeartSend));
			filledCount++;
		}
		foreach(var f in friendData.notInstalledFriends)
		{
			var itemUi = itemUis[filledCount];
			itemUi.gameObject.SetActive(true);
			itemUi.SetItem(f.Value.id, f.Value.name, false, friendData.CanSendReqeust(f.Value.id, SaveData.SNS.RequestTimeInfo.RequestType.InstallApp));
			filledCount++;
		}
		for(var i = filledCount; i < itemUis.Count; i++)
		{
			var itemUi = itemUis[i];
			itemUi.gameObject.SetActive(false);
		}

		// Layout is redone after rows were shown or hidden.
		scrollGrid.Reposition();
		scrollView.ResetPosition();
	}

	protected override void OnWindowInit()
	{
	}

	protected override void OnWindowPrevShow()
	{
		// Pooled items lost their picture handler in OnWindowPrevHide, so they get it back here.
		foreach(var itemUi in itemUis)
		{
			itemUi.Init();
		}
		RefreshUi();
	}

	protected override void OnWindowShow()
	{
		scrollView.ResetPosition();
	}

	protected override void OnWindowPrevHide()
	{
		foreach(var itemUi in itemUis)
		{
			itemUi.Clear();
		}
	}

	protected override void OnWindowHide()
	{
	}

	protected override void OnAlphaChanged(float alpha)
	{
	}
}
