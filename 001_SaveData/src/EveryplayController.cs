using UnityEngine;

/// <summary>
/// Records the play of a level and plays it back (the Record booster).
/// </summary>
public class EveryplayController : MonoSingleton<EveryplayController> {
	public bool RECORD { get; set; }

	public bool isEnable {
		get {
			return false;
		}
	}

	protected override void OnSingletoneCreated() {
	}

	protected override void OnSingletoneWillDelete() {
	}

	public void StartRecord(int levelNumber, string gameMode) {
	}

	public void StopRecord() {
	}

	public void RecPlayLast() {
	}

	public void Show() {
	}
}
