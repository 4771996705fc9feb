using UnityEngine;

/// <summary>
/// Stopwatch for one level's play time in seconds; StartTimer starts it again from zero.
/// </summary>
public class GamePlayTimer : MonoBehaviour {
	private bool running;

	public float playTime { get; private set; }

	public void StartTimer() {
		playTime = 0f;
		running = true;
	}

	public void StopTimer() {
		running = false;
	}

	void Update() {
		if(running) {
			playTime += Time.deltaTime;
		}
	}
}
