/*
 * One row of the friend list: shows a friend's picture and name and, on click, sends a heart to a
 * friend who has the app or an install invite to one who does not. Init and Clear add and remove
 * the SNS picture handler; the request-result handler is added per click and removes itself on the
 * response, and requestProcessing ignores clicks until then.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowUi_FriendListItem : MonoBehaviour
{
	public PlayerPictureUi pictureUi;
	public UILabel nameUi;
	public UISprite iconUi;

	private string friendId;
	private bool installUser;
	private bool requestProcessing;

	public void Init()
	{
		MonoSingleton<SNS>.Instance.onRecvPicture += OnRecvPicture;
	}

	public void Clear()
	{
		MonoSingleton<SNS>.Instance.onRecvPicture -= OnRecvPicture;
		MonoSingleton<SNS>.Instance.onSendAppRequest -= OnSendAppRequest;
	}

	public void SetItem(string userId, string userName, bool installUser, bool canRequest)
	{
		requestProcessing = false;
		friendId = userId;
		this.installUser = installUser;
		iconUi.spriteName = installUser ? "playerSkill_icon_maxheart" : "button_facebook_01";
		iconUi.alpha = canRequest ? 1 : 0.5f;
		// Without the collider the row receives no clicks, so a friend who cannot be asked again
		// is not clickable.
		GetComponent<Collider>().enabled = canRequest;
		nameUi.text = userName;

		var picture = MonoSingleton<SNS>.Instance.FindPicture(userId);
		if(picture != null)
		{
			pictureUi.SetUserPicture(picture);
		}
		else
		{
			pictureUi.ResePicture();
			MonoSingleton<SNS>.Instance.RequestPicture(userId);
		}
	}

	private void OnRecvPicture(string id, Texture picture)
	{
		if(friendId == id)
		{
			pictureUi.SetUserPicture(picture);
		}
	}

	private void OnSendAppRequest( SNS.RequestType requestType, List<SNS.AppRequestInfo> requests )
	{
		MonoSingleton<SNS>.Instance.onSendAppRequest -= OnSendAppRequest;
		requestProcessing = false;
		if( requests != null )
		{
			foreach (var request in requests)
			{
				// The row is dimmed only if the response lists its own friend; otherwise it stays
				// clickable.
				if(request.friendId == friendId)
				{
					iconUi.alpha = 0.5f;
					GetComponent<Collider>().enabled = false;
					break;
				}
			}
		}
	}

	public void OnRequestClick()
	{
		if(requestProcessing)
		{
			return;
		}
		requestProcessing = true;
		MonoSingleton<SNS>.Instance.onSendAppRequest += OnSendAppRequest;
		if(installUser)
		{
			MonoSingleton<SNS>.Instance.SendHeart(new string[]{friendId});
		}
		else
		{
			MonoSingleton<SNS>.Instance.AppRequest(new string[]{friendId});
		}
	}
}
