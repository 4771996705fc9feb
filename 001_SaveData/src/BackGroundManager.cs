/*
 * Keeps one background object under this GameObject. BackSet destroys the current one, loads the
 * prefab "Background/"+name from Resources and places it at _BackPos. If the load fails, nothing
 * replaces the old background, but _Name still changes.
 */
using UnityEngine;

public class BackGroundManager : MonoBehaviour {
	public static BackGroundManager obj;
	public string _Name;
	public Vector3 _BackPos = new Vector3(0,0,0);
	GameObject _Back;
	GameObject tmp;

	void Awake () {
		obj = this;
	}
	
	public void BackSet(string name) {
		if(_Back!=null)
			Destroy(_Back);

		_Name = name;
		tmp = Resources.Load("Background/"+name) as GameObject;
		if(tmp == null)
			return;

		_Back = Instantiate(tmp) as GameObject;
		_Back.transform.parent = gameObject.transform;
		_Back.transform.localPosition = _BackPos;
	}
}
