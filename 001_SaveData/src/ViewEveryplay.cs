/*
 * Keeps the most recently started instance in the static _obj. SetEveryplay shows the
 * EveryplayController singleton, and ObjDestroy clears _obj and destroys the object.
 */
using UnityEngine;

public class ViewEveryplay : MonoBehaviour {

	public static ViewEveryplay		_obj = null;

	void Start ()
	{
		_obj = this;
	}
	
	void SetEveryplay()
	{
		MonoSingleton<EveryplayController>.Instance.Show();
	}

	public void ObjDestroy()
	{
		_obj = null;
		Object.Destroy( gameObject );
	}
}
