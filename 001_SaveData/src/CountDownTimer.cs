using UnityEngine;
using System;

/// <summary>
/// One-shot countdown. Calls onLeftSeconds once a second with the whole seconds left and
/// onTimeOver when it reaches zero.
/// </summary>
public class CountDownTimer : MonoBehaviour {
	public Action<int> onLeftSeconds;
	public Action onTimeOver;

	private float leftTime;

	public bool isProcessing { get; private set; }

	public int leftSeconds {
		get {
			return Mathf.CeilToInt(leftTime);
		}
	}

	public void StartTimer(float seconds) {
		leftTime = seconds;
		isProcessing = true;
	}

	public void StopTimer() {
		isProcessing = false;
		leftTime = 0f;
	}

	void Update() {
		if(!isProcessing) {
			return;
		}

		int prevSeconds = leftSeconds;
		leftTime -= Time.deltaTime;

		if(leftTime <= 0f) {
			StopTimer();
			if(onTimeOver != null) {
				onTimeOver();
			}
			return;
		}

		if(leftSeconds != prevSeconds && onLeftSeconds != null) {
			onLeftSeconds(leftSeconds);
		}
	}
}
