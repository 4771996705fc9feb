/*
 * Row of the friend message window for one server request: RequestConst.GetUiInfo supplies the
 * atlas name, icon, title and description. Daily reward requests show a present texture and their
 * count, others the sender's SNS picture, fetched if not cached. Clicking flips the toggle and
 * marker and tells the owning window through SendMessage("OnItemSelected"), and Init and Clear add
 * and remove the SNS picture handler.
 */
using UnityEngine;

public class WindowUi_FriendMessageItem : MonoBehaviour
{
	public UIToggle selectedUi;
	public GameObject selectSprite;
	public PlayerPictureUi pictureUi;
	public UILabel titleUi;
	public UILabel descUi;
	public UISprite iconUi;
	public UILabel itemCountUi;
	public UIAtlas popupAtlas;
	public UIAtlas worldmapAtlas;

	/// <summary>
	/// Owning window set by Init; OnClick needs it.
	/// </summary>
	private WindowUi_FriendMessage showUi;

	public GameServerRequest.Request itemInfo { get; private set; }

	public void Init(WindowUi_FriendMessage showUi)
	{
		this.showUi = showUi;
		MonoSingleton<SNS>.Instance.onRecvPicture += OnRecvPicture;
	}

	public void Clear()
	{
		MonoSingleton<SNS>.Instance.onRecvPicture -= OnRecvPicture;
	}

	public void SetItem(GameServerRequest.Request itemInfo)
	{
		this.itemInfo = itemInfo;
		string resName;
		string iconSpriteName;
		string title;
		string desc;
		RequestConst.GetUiInfo(itemInfo, out resName, out iconSpriteName, out title, out desc);
		// Any other resName keeps the atlas already assigned, which on a reused row is the
		// previous request's.
		if(resName == "PopupUi")
		{
			iconUi.atlas = popupAtlas;
		}
		else if(resName == "WorldMap")
		{
			iconUi.atlas = worldmapAtlas;
		}
		iconUi.spriteName = iconSpriteName;

		titleUi.text = title;
		descUi.text = desc;
		if(itemInfo.requestType == GameServerRequest.RequestType.DailyReward_Gold
			|| itemInfo.requestType == GameServerRequest.RequestType.DailyReward_Diamond
			|| itemInfo.requestType == GameServerRequest.RequestType.DailyReward_Heart)
		{
			var picture = Resources.Load("Icon/icon_present") as Texture;
			pictureUi.SetUserPicture(picture);
			itemCountUi.gameObject.SetActive(true);
			itemCountUi.text = "x" + itemInfo.count;
		}
		else
		{
			var picture = MonoSingleton<SNS>.Instance.FindPicture(itemInfo.senderId);
			if(picture != null)
			{
				pictureUi.SetUserPicture(picture);
			}
			else
			{
				pictureUi.ResePicture();
				MonoSingleton<SNS>.Instance.RequestPicture(itemInfo.senderId);
			}
			itemCountUi.gameObject.SetActive(false);
		}
	}

	public bool IsSelected()
	{
		return selectedUi.value;
	}

	public void SetSelected(bool selected)
	{
		selectedUi.value = selected;
		selectSprite.SetActive(selected);
	}

	private void OnRecvPicture(string id, Texture picture)
	{
		// Checks itemInfo because pictures can arrive before SetItem has run.
		if(itemInfo != null && itemInfo.senderId == id)
		{
			pictureUi.SetUserPicture(picture);
		}
	}

	private void OnClick()
	{
		selectedUi.value = !selectedUi.value;
		selectSprite.SetActive(selectedUi.value);
		// DontRequireReceiver keeps SendMessage from logging an error when no method receives it.
		showUi.SendMessage( "OnItemSelected", this, SendMessageOptions.DontRequireReceiver );
	}
}
