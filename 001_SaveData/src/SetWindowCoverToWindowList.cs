/*
 * Hides the configured background cover and registers it with the window list on start.
 */
using UnityEngine;

public class SetWindowCoverToWindowList : MonoBehaviour {

	public WindowList.CoverInfo coverInfo;

	// Use this for initialization
	void Start () {
		coverInfo.coverUi.gameObject.SetActive(false);
		MonoSingleton<WindowList>.Instance.AddBackGroundCover(coverInfo);
	}
}
