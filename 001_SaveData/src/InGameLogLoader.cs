/*
 * Adds an InGameLog component to the MyPlayerInfo object at start, but only when test mode is on.
 */
using UnityEngine;

public class InGameLogLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if( MonoSingleton<TestData>.Instance.setting.testMode ) {
			Debug.Log("inGameLog prev-load");

			MonoSingleton<MyPlayerInfo>.Instance.gameObject.AddComponent<InGameLog>();

			Debug.Log("inGameLog post-load");
		}
	}
}
