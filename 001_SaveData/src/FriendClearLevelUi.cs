/*
 * Shows, on each level of the sibling ChapterManager, the picture of the first friend who cleared
 * it, and pools the picture widgets across refreshes. RefreshUi parks all active widgets in the
 * unused pool. It then walks every chapter's levels and takes a widget from the pool, or creates
 * one, for each level that has at least one friend. Pictures arrive asynchronously: SetNormalUi
 * requests one per friend id and records the widget in pictureSearch. OnRecvPicture, subscribed
 * while the component is enabled, applies the picture and drops the entry. OnDisable destroys
 * every pooled and active widget.
 */
using UnityEngine;
using System.Collections.Generic;

// 친구들의 클리어 레벨 정보를 추적해서 보여주는 UI
public class FriendClearLevelUi : MonoBehaviour {
	
	// Caches ==================================================================
	public PlayerPictureUi pictureUiPrefab;


	// Member Variables ========================================================   
	// cache
	private ChapterManager chapterMgr;

	// picture list ui
	public Vector3 normalScale = new Vector3(0.5f, 0.5f, 0.5f);
	public Vector3 normalPos = new Vector3(0, -90, 0);

	private List<PlayerPictureUi> picturesUis = new List<PlayerPictureUi>();
	private List<PlayerPictureUi> unUsePicturesUis = new List<PlayerPictureUi>();
	private Dictionary<string, PlayerPictureUi> pictureSearch = new Dictionary<string, PlayerPictureUi>();

	
	// MonoBehaviour ===========================================================
	void OnEnable() {
		MonoSingleton<SNS>.Instance.onRecvPicture += this.OnRecvPicture;
		chapterMgr = gameObject.GetComponent<ChapterManager>();
	}
	
	void OnDisable() {
		MonoSingleton<SNS>.Instance.onRecvPicture -= this.OnRecvPicture;
		
		// 캐시된 사진을 열심히 지운다.
		picturesUis.AddRange(unUsePicturesUis);
		foreach(PlayerPictureUi ui in picturesUis) {
			Object.Destroy(ui.gameObject);
		}
		picturesUis.Clear();
		unUsePicturesUis.Clear();
		pictureSearch.Clear();
	}
	
	
	// Other Functions ==================================================================
	public void RefreshUi() {
		// With no friends nothing is rebuilt, so widgets from an earlier refresh stay as they are.
		if(MonoSingleton<GameServer>.Instance.friends.friendCount == 0) {
			return;
		}

		// 안쓰는 pool로 이동시킨다.
		foreach(PlayerPictureUi ui in picturesUis) {
			ui.transform.parent = null;
			ui.gameObject.SetActive(false);
		}

		// 사용중인 ui들을 사용하지않는 ui pool로 넘긴다.
		unUsePicturesUis.AddRange(picturesUis);
		picturesUis.Clear();
		pictureSearch.Clear();

		// loop stage
		foreach(Chapter chapter in chapterMgr.chapters) {
			if(chapter.levels == null || chapter.levels.Count == 0) {
				continue;
			}
			foreach(Level level in chapter.levels) {
				SetNormalUi(level);
			}
		}
	}
	
	private void SetNormalUi(Level level) {
		// The query uses levelNumber minus one, so level 5 asks for friends who cleared level 4.
		List<SaveData.GS.FriendInfo> infos = MonoSingleton<GameServer>.Instance.friends.GetFriendOnClearedLevel(level.levelNumber - 1);
		if(infos == null || infos.Count == 0) {
			return;
		}
		PlayerPictureUi pictureUi = GetPictureUi();
		picturesUis.Add(pictureUi);
		pictureUi.transform.parent = level.transform;
		pictureUi.transform.localScale = normalScale;
		pictureUi.transform.localPosition = normalPos;
		pictureUi.ResePicture();
		pictureUi.gameObject.SetActive(true);
		
		// request...
		SaveData.GS.FriendInfo firstFriend = infos[0];
		// Only the first widget for a given friend id is recorded. If that friend is first on two
		// levels, the second widget keeps the default image and gets no name.
		if(pictureSearch.ContainsKey(firstFriend.id) == false) {
			pictureSearch.Add(firstFriend.id, pictureUi);
			MonoSingleton<SNS>.Instance.RequestPicture(firstFriend.id);
			
			// 이때 이름을 뿌려준다.
			pictureUi.SetUserName(firstFriend.name);
		}
	}
	
	// pictures...
	private void OnRecvPicture(string id, Texture picture) {
		if(pictureSearch.ContainsKey(id) == false) {
			return;
		}
		
		PlayerPictureUi pictureUi = pictureSearch[id];
		// Removing the entry means a second picture for the same id is ignored until the next
		// refresh.
		pictureSearch.Remove(id);
		pictureUi.SetUserPicture(picture);
	}
	
	// ui pool
	private PlayerPictureUi GetPictureUi() {
		if(unUsePicturesUis.Count > 0) {
			int lastIndex = unUsePicturesUis.Count - 1;
			PlayerPictureUi ui = unUsePicturesUis[lastIndex];
			unUsePicturesUis.RemoveAt(lastIndex);
			return ui;
		}
		
		// 충분하지 않다면 하나 만들어줌...
		GameObject create = UtilFunctions.CreatePrefab(pictureUiPrefab.gameObject, null);
		PlayerPictureUi pictureUi = create.GetComponent<PlayerPictureUi>();
		pictureUi.gameObject.SetActive(true);
		
		UIButtonMessage message = create.AddComponent<UIButtonMessage>();
		message.target = this.gameObject;
		message.functionName = "OnPictureClicked";
		return pictureUi;
	}
	
	private void ReleasePictureUi(PlayerPictureUi ui) {
		ui.gameObject.SetActive(false);
		unUsePicturesUis.Add(ui);
		picturesUis.Remove(ui);
	}

	// 사진이 클릭되면 이름이 보여지도록 한다. 보통은 않보여지게.
	private void OnPictureClicked(GameObject obj) {
		Debug.Log ("on clear level picture clicked...");
		if(obj != null) {
			PlayerPictureUi pictureUi = obj.GetComponent<PlayerPictureUi>();
			if(pictureUi != null) {
				pictureUi.ShowUserName();
			}
		}
	}
}
