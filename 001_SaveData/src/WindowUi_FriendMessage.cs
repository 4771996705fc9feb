/*
 * Window listing the player's pending server requests, such as friend messages and daily rewards,
 * with a checkbox per row; accepting sends the selected ones to RequestChecker.CompleteRequests.
 * On PrevShow it subscribes to GameServer's list and completion events and either refetches the
 * list behind a spinner or builds rows straight away, and PrevHide unsubscribes. Rows are pooled
 * and only grow, and each rebuild clears all selections. After completion the rows are rebuilt
 * from the updated request list and a message is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindowUi_FriendMessage : WindowUi
{
	public UIButton acceptButton;
	public UIButton checkAll;
	public UIScrollView scrollView;
	public UIGrid scrollGrid;
	public GameObject itemPrefab;
	public GameObject receivingAnim;

	/// <summary>
	/// True only when every active row is selected; flipped by the check-all button.
	/// </summary>
	private bool isCheckAll;
	/// <summary>
	/// Message to show after a successful completion; empty when there is none.
	/// </summary>
	private string messageAfterRecevie;
	private List<WindowUi_FriendMessageItem> itemUis = new List<WindowUi_FriendMessageItem>();
	/// <summary>
	/// Requests sent by the last accept, kept to choose the failure message.
	/// </summary>
	private List<GameServerRequest.Request> sentReqs = new List<GameServerRequest.Request>();

	private void RefreshRequests()
	{
		var requests = MonoSingleton<GameServer>.Instance.requests;
		if(requests.NeedToRefresh())
		{
			requests.Clear();
			foreach(var itemUi in itemUis)
			{
				itemUi.gameObject.SetActive(false);
			}
			receivingAnim.SetActive(true);
			// The result arrives through onRequestListReveived, which hides the spinner and
			// rebuilds the rows.
			MonoSingleton<GameServer>.Instance.RequestList(null);
		}
		else
		{
			RefreshUi();
		}
	}

	private void OnItemSelected(WindowUi_FriendMessageItem item)
	{
		// Recounted over all active rows each time: isCheckAll stays true only if none is
		// unselected, and accept is enabled when at least one is selected.
		var checkCount = 0;
		isCheckAll = true;
		foreach(var itemUi in itemUis)
		{
			if(NGUITools.GetActive(itemUi.gameObject))
			{
				if(!itemUi.IsSelected())
				{
					isCheckAll = false;
				}
				else
				{
					checkCount++;
				}
			}
		}

		acceptButton.isEnabled = (checkCount > 0);
	}

	private void SelecteAll(bool select)
	{
		foreach(var itemUi in itemUis)
		{
			if(NGUITools.GetActive(itemUi.gameObject))
			{
				itemUi.SetSelected(select);
			}
		}
		acceptButton.isEnabled = select;
	}

	private void RefreshUi()
	{
		var requests = MonoSingleton<GameServer>.Instance.requests.requests;
		// Only grows the pool; a negative value adds nothing.
		var addCount = requests.Count - itemUis.Count;

		for(var i = 0; i < addCount; i++)
		{
			var itemObj = UtilFunctions.CreatePrefab(itemPrefab, scrollGrid.transform);
			var itemUi = itemObj.GetComponent<WindowUi_FriendMessageItem>();
			itemUi.Init(this);
			var dragScrollView = itemObj.GetComponent<UIDragScrollView>();
			dragScrollView.scrollView = scrollView;
			itemUis.Add(itemUi);
		}

		for(var i = 0; i < itemUis.Count; i++)
		{
			var itemUi = itemUis[i];
			if(i >= requests.Count)
			{
				itemUi.gameObject.SetActive(false);
				continue;
			}
			itemUi.gameObject.SetActive(true);
			itemUi.SetItem(requests[i]);
			itemUi.SetSelected(false);
		}
		isCheckAll = false;
		// checkAll is disabled while the list is empty and enabled again once it has requests.
		checkAll.isEnabled = requests.Count > 0;
		acceptButton.isEnabled = false;
       
		StartCoroutine(ResetScrollPosition());
	}

	private IEnumerator ResetScrollPosition()
	{
		scrollGrid.Reposition();
		// The scroll view is toggled off and on, and ResetPosition waits one frame after that.
		scrollView.gameObject.SetActive(false);
		scrollView.gameObject.SetActive(true);
		yield return null;
		scrollView.ResetPosition();
	}

	private void OnRequestListReveived(bool webRecvResponse, bool succees, object recvData)
	{
		receivingAnim.SetActive(false);
		RefreshUi();
	}

	private void OnCompleteRequestReveived(bool webRecvResponse, bool succees, object recvData)
	{
		MonoSingleton<WorkingUi>.Instance.Hide();
       
		// Rows are rebuilt whether or not the completion succeeded.
		RefreshUi();

		if(succees)
		{
			if(!string.IsNullOrEmpty(messageAfterRecevie))
			{
				MonoSingleton<InformMessage>.Instance.Show(messageAfterRecevie, 5f);
			}
		}
		else
		{
			// At most one failure message, shown only when a daily reward was among the sent
			// requests.
			foreach(var req in sentReqs)
			{
				if(req.requestType == GameServerRequest.RequestType.DailyReward_Gold
					|| req.requestType == GameServerRequest.RequestType.DailyReward_Diamond
					|| req.requestType == GameServerRequest.RequestType.DailyReward_Heart)
				{
					MonoSingleton<InformMessage>.Instance.Show(MonoSingleton<StringTable>.Instance.Get("popup_dailyreward_fail"), 5f);
					break;
				}
			}
		}
	}

	protected override void OnWindowInit()
	{
		receivingAnim.SetActive(false);
	}

	protected override void OnWindowPrevShow()
	{
		MonoSingleton<GameServer>.Instance.onRequestListReveived += OnRequestListReveived;
		MonoSingleton<GameServer>.Instance.onCompleteRequestReveived += OnCompleteRequestReveived;
		// Pooled items lost their picture handler in OnWindowPrevHide, so they get it back here.
		foreach(var itemUi in itemUis)
		{
			itemUi.Init(this);
		}

		RefreshRequests();
	}

	protected override void OnWindowShow()
	{
	}

	protected override void OnWindowPrevHide()
	{
		MonoSingleton<GameServer>.Instance.onRequestListReveived -= OnRequestListReveived;
		MonoSingleton<GameServer>.Instance.onCompleteRequestReveived -= OnCompleteRequestReveived;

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

	private void OnCheckAllClicked(GameObject obj)
	{
		// Alternates between selecting and clearing every active row.
		isCheckAll = !isCheckAll;
		SelecteAll(isCheckAll);
	}

	private void OnAcceptClicked(GameObject obj)
	{
		messageAfterRecevie = string.Empty;
		sentReqs.Clear();
		foreach(var itemUi in itemUis)
		{
			if(!NGUITools.GetActive(itemUi.gameObject))
			{
				continue;
			}

			if(!itemUi.IsSelected())
			{
				continue;
			}

			sentReqs.Add(itemUi.itemInfo);
			// Only the first selected daily reward with count 30 sets the message.
			if(string.IsNullOrEmpty(messageAfterRecevie) && itemUi.itemInfo.count == 30)
			{
				// last day
				if (itemUi.itemInfo.requestType == GameServerRequest.RequestType.DailyReward_Diamond
					|| itemUi.itemInfo.requestType == GameServerRequest.RequestType.DailyReward_Gold
					|| itemUi.itemInfo.requestType == GameServerRequest.RequestType.DailyReward_Heart)
				{
					messageAfterRecevie = MonoSingleton<StringTable>.Instance.Get("popup_dailyreward_received_and_reset_day");
				}
			}
		}

		// Nothing selected means no server call and no busy overlay.
		if(sentReqs.Count == 0)
		{
			return;
		}

		// Hidden again in OnCompleteRequestReveived.
		MonoSingleton<WorkingUi>.Instance.Show(true);
		RequestChecker.CompleteRequests(sentReqs);
	}
}
