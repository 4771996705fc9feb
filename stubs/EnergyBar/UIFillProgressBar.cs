// Stand-in for the energy-bar plug-in's NGUI renderer. Each frame: its bar's fill (a UISprite's fillAmount) follows
// the value's share of the range; while that share is at or below effectBlinkValue the bar blinks (its alpha flips
// every half second, back to 1 when the share rises); with anchorObject set, it sits at the anchor's screen point
// (anchorCamera, else the main camera) plus anchorOffset.
using UnityEngine;

public class UIFillProgressBar : EnergyBar
{
	const float blinkTime = 0.5f;

	public UIWidget bar;
	public float effectBlinkValue = 0.2f;
	public GameObject anchorObject;
	public Camera anchorCamera;
	public Vector2 anchorOffset;
	bool blinking;
	float blinkTimer;

	void Update()
	{
		if(bar != null) {
			UISprite sprite = bar as UISprite;
			if(sprite != null)
				sprite.fillAmount = ValueF;
			if(ValueF <= effectBlinkValue) {
				if(!blinking) {
					blinking = true;
					blinkTimer = blinkTime;
				}
				blinkTimer += Time.deltaTime;
				if(blinkTimer >= blinkTime) {
					blinkTimer = 0f;
					bar.alpha = bar.alpha > 0f ? 0f : 1f;
				}
			}
			else if(blinking) {
				blinking = false;
				bar.alpha = 1f;
			}
		}
		Camera cam = anchorCamera != null ? anchorCamera : Camera.main;
		if(anchorObject != null && cam != null)
			transform.position = cam.WorldToScreenPoint(anchorObject.transform.position) + (Vector3)anchorOffset;
	}
}
