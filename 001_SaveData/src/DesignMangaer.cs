/*
 * Lays out the block prefabs as a palette in columns of fifteen and moves a focus sprite onto a
 * chosen block; Awake stores this in obj so block scripts can call FocusChange.
 */
using UnityEngine;

public class DesignMangaer : MonoBehaviour {

	public GameObject[] _BlockS;
	public UISprite _Focus;
	public Vector2 _BlockPoint_Start;
	public Vector2 _BlockPoint_End;
	
	public static DesignMangaer obj;
	
	private Vector3 tmp_focus;
	private Vector3 tmp_end = new Vector3();
	// Use this for initialization
	void Awake () {
		obj = this;
	}
	void Start () {
		UI_BlockStart();
	}

	void UI_BlockStart(){
		for(int i = 0; i  < _BlockS.Length; i++){
			// Column is i/15 and row is i%15, so i = 17 puts the block 150 right and 256 down.
			tmp_end.x = _BlockPoint_Start.x + (float)(i/15)*150; 
			tmp_end.y = _BlockPoint_Start.y - 128*Mathf.Abs(i%15);
			tmp_end.z = -10;
			GameObject block = Instantiate(_BlockS[i]) as GameObject;
			block.transform.parent = gameObject.transform;
			block.transform.localPosition = tmp_end;
			block.transform.localScale = new Vector3(1,1,1);
		}
	}
	
	public void FocusChange(GameObject sel){
		tmp_focus = sel.transform.localPosition;
		tmp_focus.z = -50f;
		_Focus.transform.localPosition = tmp_focus;
	}
}
