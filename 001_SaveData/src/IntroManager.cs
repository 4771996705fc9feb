/*
 * Loads the Intro_all prefab from Resources and, if it is found, instantiates it as a child of
 * this object.
 */
using UnityEngine;

public class IntroManager : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		GameObject _IntroObj = Resources.Load("Extra/Intro/Intro_all") as GameObject;
		if(_IntroObj != null)
		{
			_IntroObj = Instantiate(_IntroObj) as GameObject;
			_IntroObj.transform.parent = transform;
		}
	}
}
