/*
 * Handles button messages: BlockTouch makes a palette block the current selection, BlockTouch2
 * replaces a grid cell with it.
 */
using UnityEngine;

public class UI_Block : MonoBehaviour {

	public Vector2 _Index;
	void BlockTouch(){
		LevelManager.CheckDebug(gameObject.tag + " Block Select\n");
		DesignMangaer.obj.FocusChange(gameObject);
		LevelManager.obj._Current_Select_Block = gameObject;
	}
	
	void BlockTouch2(){
		LevelManager.CheckDebug(gameObject.tag + " Block Select" + _Index + "\n");
		LevelManager.obj.BlockChange(this);
	}
}
