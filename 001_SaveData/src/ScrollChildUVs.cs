/*
 * Adds an offset to the UV animation rate of every ScrollingUVs child found in Start. ResetUVs
 * subtracts the most recently added offset and sets it back to zero.
 */
using UnityEngine;

public class ScrollChildUVs : MonoBehaviour {
	public Vector2 scrollValue {	get; private set;	}
	
	private ScrollingUVs[] scrollObjects;
	
	void Awake() {
		scrollValue = Vector2.zero;
	}
	
	void Start() {
		scrollObjects = this.gameObject.GetComponentsInChildren<ScrollingUVs>();
	}
	
	public void AddUVs(Vector2 scrollValue) {
		foreach(ScrollingUVs obj in scrollObjects) {
			obj.uvAnimationRate += scrollValue;
		}
		
		this.scrollValue = scrollValue;
	}
	
	public void ResetUVs() {
		foreach(ScrollingUVs obj in scrollObjects) {
			obj.uvAnimationRate -= scrollValue;
		}
		
		scrollValue = Vector2.zero;
	}
}
