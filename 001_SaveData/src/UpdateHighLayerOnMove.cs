/*
 * Moves this object under another transform while fading out its position-tweened children, then
 * puts it back and fades them in again. SetEndObj restores the parent and local position that
 * SetStartObj saved, so the two calls pair in that order.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpdateHighLayerOnMove : MonoBehaviour {

	TweenPosition[] tweens;
	List<TweenAlpha> tweenAlphas;

	Transform prevParent;
	Vector3 prevPos;

	void Awake() {
		tweens = gameObject.GetComponentsInChildren<TweenPosition>();
		tweenAlphas = new List<TweenAlpha>();
	}
	
	public void SetStartObj(Transform tm) {
		prevParent = transform.parent;
		prevPos = transform.localPosition;
		transform.parent = tm;

		// The list is rebuilt on each start, so SetEndObj reverses only the fades begun by the
		// latest call.
		tweenAlphas.Clear();
		
		foreach(TweenPosition tween in tweens) {
			tweenAlphas.Add(TweenAlpha.Begin(tween.gameObject, 0.5f, 0f));
		}
	}

	public void SetEndObj(Transform tm) {
		transform.parent = prevParent;
		transform.localPosition = prevPos;

		foreach(TweenPosition tween in tweens) {
			tween.ResetToBeginning();
		}

		// The fade tweens are turned into 0→1, rewound and played again, also once they have finished.
		foreach(TweenAlpha tween in tweenAlphas) {
			tween.from = 0;
			tween.to = 1;
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}
}
