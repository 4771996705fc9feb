/*
 * One row of a friend score list, showing a name, a score or an invite text, a top-three badge and
 * a heart. It raises onClickUi with itself when clicked. The BoxCollider toggled by
 * SetEnableSelect decides whether clicks arrive. Invite mode always enables it, and SetHeart
 * enables it only when a heart can be sent.
 */
using UnityEngine;

// 해당 박스를 누르면 OnClickUi 핸들러가 호출된다.
public class FriendScoreUi : MonoBehaviour {
	public delegate void OnClickUi(FriendScoreUi ui);
	public event OnClickUi onClickUi;

	public string refId { get; private set; } // referenced friend id

	public PlayerPictureUi pictureUi;
	public UILabel nameUi;
	public UILabel scoreUi;
	public UISprite rankUi;
	public UISprite heartUi;
	public Color normalColor;
	public Color inviteColor;

	public bool isInviteMode { get; private set; }
	public bool canSendHeart { get; private set; }

	public void SetId(string id) {
		refId = id;
	}

	// normalMode
	private const int rankCount = 3;
	private const string rankImageNameFormat = "highScore_badge_{0:D2}";
	public void SetInfo(string name, int score, int rank) {
		nameUi.text = name;
		scoreUi.text = score.ToString();
		scoreUi.color = normalColor;
		// Badges exist only for ranks 1 to 3; rank 2 gives the sprite name highScore_badge_02.
		bool showRank = rank > 0 && rank <= rankCount;
		rankUi.gameObject.SetActive(showRank);
		if(showRank) {
			string imageName = string.Format(rankImageNameFormat, rank);
			rankUi.spriteName = imageName;
		}
		isInviteMode = false;
	}

	// inviteMode
	public void SetInfoToInvite(string name) {
		nameUi.text = name;
		scoreUi.text = MonoSingleton<StringTable>.Instance.Get("worldmap_highscore_invite");
		scoreUi.color = inviteColor;
		rankUi.gameObject.SetActive(false);
		heartUi.gameObject.SetActive(false);
		SetEnableSelect(true);
		isInviteMode = true;
		canSendHeart = false;
	}

	// enableCondition
	public void SetEnableSelect(bool enable) {
		gameObject.GetComponent<BoxCollider>().enabled = enable;
	}

	// 약간의 꼼수 - 나중에 점수 표시할 때 라인 지울 수 있도록 
	public void HideInviteMessage() {
		scoreUi.text = " ";
	}

	// heart
	public void SetHeart(bool showHeartUi, bool canSendHeart) {
		heartUi.gameObject.SetActive(showHeartUi);
		if(showHeartUi) {
			// A heart that cannot be sent is shown at half opacity. canSendHeart ends up true only
			// when the heart is also shown.
			heartUi.alpha = canSendHeart ? 1f : 0.5f;
		}
		SetEnableSelect(canSendHeart);
		this.canSendHeart = showHeartUi && canSendHeart;
	}

	// picture
	public void SetPicture(Texture picture) {
		pictureUi.SetUserPicture(picture);
	}

	public void ResetPicture() {
		pictureUi.ResePicture();
	}

	private void OnClick() {
		if(onClickUi != null) {
			onClickUi(this);
		}
	}
}
