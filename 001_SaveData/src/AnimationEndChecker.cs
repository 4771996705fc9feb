/*
 * Plays forward every UITweener on this object and its children, then checks each frame until all
 * of them are disabled, and then runs the optional callback. With no tweeners it calls back after
 * one frame.
 */
using UnityEngine;
using System.Collections;

public class AnimationEndChecker : MonoBehaviour {
	public void CallOnEnd(System.Action callBackFn) {
		StartCoroutine(StartEndCheck(callBackFn));
	}
	
	IEnumerator StartEndCheck(System.Action callBackFn) {
		UITweener[] tweeners = this.gameObject.GetComponentsInChildren<UITweener>();
		
		for(int i=0; i<tweeners.Length; ++i) {
			tweeners[i].PlayForward();
		}
		
		while(true) {
			yield return null;
			
			int endCount = 0;
			
			for(int i=0; i<tweeners.Length; ++i) {
				if(tweeners[i].enabled) 
					continue;
				
				endCount++;
			}
			
			if(endCount == tweeners.Length) {
				break;
			}
		}
		
		if(callBackFn != null) {
			callBackFn();
		}
	}
}
