/*
 * Turns the object a full turn about the Y axis in two halves after a delay, and raises
 * onHalfFlipped when it is edge-on between the halves.
 */
using UnityEngine;
using System.Collections;

public class CardFlipper : MonoBehaviour {
	public delegate void OnHalfFlipped();
	public event OnHalfFlipped onHalfFlipped;
	
	public float playTime = 0;
	public float delayTime = 0;
	
	public void Flip() {
		Reset();
		
		// The coroutine is started by name so that Reset can stop it with StopCoroutine by name;
		// each Flip restarts from the identity rotation.
		StartCoroutine("StartFlip");
	}
	
	public void Reset() {
		StopCoroutine("StartFlip");
		
		transform.localRotation = Quaternion.identity;
	}
	
	IEnumerator StartFlip() {
		float timer = 0f;
		
		while(true) {
			yield return null;
			
			timer += Time.deltaTime;
			
			if(timer >= delayTime) break;
		}
		
		float halfPlayTime = playTime * 0.5f;
		Quaternion rot = Quaternion.AngleAxis(90f, Vector3.up);
		
		TweenRotation tweener = TweenRotation.Begin(this.gameObject, halfPlayTime, rot);
		while(tweener.enabled) {
			yield return null;
		}
		
		if(onHalfFlipped != null) {
			onHalfFlipped();
		}
		
		// Jumping from 90° to 270° keeps the same edge-on look while the second half turns on to
		// 360°. With playTime 1 this gives two tweens of 0.5 s each.
		transform.localRotation = Quaternion.AngleAxis(270f, Vector3.up);
		
		rot = Quaternion.AngleAxis(360f, Vector3.up);
		tweener = TweenRotation.Begin(this.gameObject, halfPlayTime, rot);
		while(tweener.enabled) {
			yield return null;
		}
	}
}
