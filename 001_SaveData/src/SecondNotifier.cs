/*
 * Update adds frame time to passedTime and calls onTimeNotify once it reaches nextTime; a one-shot
 * run then stops itself.
 */
using UnityEngine;
using System;

/// <summary>
/// Calls onTimeNotify every interval with the seconds passed since StartTimer; once, or
/// repeatedly.
/// </summary>
public class SecondNotifier : MonoBehaviour {
	public Action<float> onTimeNotify;

	private float interval;
	private bool repeat;
	private bool running;
	private float passedTime;
	private float nextTime;

	public void StartTimer(float interval, bool repeat) {
		this.interval = interval;
		this.repeat = repeat;
		passedTime = 0f;
		nextTime = interval;
		running = true;
	}

	public void StopTimer() {
		running = false;
	}

	void Update() {
		if(!running) {
			return;
		}

		passedTime += Time.deltaTime;
		if(passedTime < nextTime) {
			return;
		}

		if(repeat) {
			// nextTime steps by interval, not from passedTime, so after a long frame it fires once
			// per frame until caught up.
			nextTime += interval;
		}
		else {
			running = false;
		}

		if(onTimeNotify != null) {
			onTimeNotify(passedTime);
		}
	}
}
