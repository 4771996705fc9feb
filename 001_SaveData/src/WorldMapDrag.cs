/*
 * Turns a horizontal mouse drag or a single-finger drag into a chapter move on the world map.
 * Nothing happens while chapter movement is locked or a window is showing. Touch is checked first,
 * and the mouse only when no touch is handled. Drag distance builds up in deltaPos until it passes
 * a threshold. MoveChapter then passes on its sign and resets the drag.
 */
using UnityEngine;

public class WorldMapDrag : MonoBehaviour {
	float deltaPos;
	bool clicked = false;
	float prevMousePosX;
	public float mouseCehckScreenRate = 0.6f;
	public float touchCehckValue = 400;
	void Update () {
		if (Singleton<WorldMap>.Instance.lockChapterMovement) {
			return;
		}
		if (MonoSingleton<WindowList>.Instance.isShowing) {
			return;
		}
		if(CheckTouch()) {
			return;
		}
		if(CheckMouse()) {
			return;
		}
	}
	void ResetDrag() {
		deltaPos = 0;
		clicked = false;
		prevMousePosX = 0;
	}
	void MoveChapter() {
		Singleton<WorldMap>.Instance.MoveChapter(deltaPos<0);
		ResetDrag();
	}
	bool CheckMouse() {
		if(Input.GetMouseButton(0)) {
			float currMousePos = Input.mousePosition.x;
			// The first pressed frame only records the start position.
			if(clicked == false) {
				prevMousePosX = currMousePos;
				clicked = true;
				return true;
			}
			deltaPos += currMousePos - prevMousePosX;
			prevMousePosX = currMousePos;
			// The mouse threshold is a fraction of screen width: at 1000 px wide and a rate of
			// 0.6, the drag must cover 600 px.
			if(Mathf.Abs(deltaPos/Screen.width) < mouseCehckScreenRate) {
				return true;
			}
			MoveChapter();
			return true;
		}
		else{
			if(clicked) {
				ResetDrag();
			}
		}
		return false;
	}
	bool CheckTouch() {
		if(Input.touchCount <= 0) {
			return false;
		}
		if(Input.touches.Length != 1) {
			return false;
		}
		Touch touch = Input.touches[0];
		if(touch.phase == TouchPhase.Began) {
			deltaPos = 0;
		}
		deltaPos += touch.deltaPosition.x;
		if(Mathf.Abs(deltaPos) < touchCehckValue) {
			return true;
		}
		MoveChapter();
		return true;
	}
}
