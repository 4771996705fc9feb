using UnityEngine;

// 유저의 사진을 로드하고 로딩이 완료되면 그 텍스쳐를 입력받아 UITexture에 입혀, 
// 표현해주는 대행자의 역할을 합니다. 
// 텍스쳐가 아직 없을 경우에는 기본적인 이미지를 display해줍니다.
// 이름 보여주는 기능도 추가함..
public class PlayerPictureUi : MonoBehaviour {
	public UISprite defaultImage;
	public UITexture picture;
	public UILabel instantName; // picture를 클릭하면 툭 튀어나오는 변수입니다.

	
	// method ==================================================================   
	public void SetUserPicture(Texture myPicture) {
		// A null texture brings the default image back instead of showing an empty texture.
		bool bNull = (myPicture == null);
		defaultImage.gameObject.SetActive(bNull);
		picture.gameObject.SetActive(!bNull);
		
		if(!bNull) picture.mainTexture = myPicture;
	}
	
	/// <summary>
	/// Also hides the name so a reused picture does not show the previous friend's name.
	/// </summary>
	public void ResePicture() {
		defaultImage.gameObject.SetActive(true);
		picture.gameObject.SetActive(false);
		if(instantName != null) instantName.gameObject.SetActive(false);
	}
	
	// 이름 보여주기
	public void SetUserName(string userName) {
		if(instantName != null) {
			instantName.text = userName;
		}
	}
	
	// 트위너를 이용해서 이름을 캬르르 보여준다.
	public void ShowUserName() {
		if(instantName == null) {
			return;
		}
		
		instantName.gameObject.SetActive(true);
		
		// Rewinding first replays the pop-in on every click.
		UITweener tweener = instantName.GetComponent<UITweener>();
		if(tweener != null) {
			tweener.ResetToBeginning();
			tweener.PlayForward();
		}
	}
}
