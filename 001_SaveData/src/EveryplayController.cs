using UnityEngine;

/// <summary>
/// Records the play of a level and plays it back (the Record booster).
/// </summary>
public class EveryplayController : MonoSingleton<EveryplayController> {
	/// <summary>
	/// The Record booster's flag. It stays set after StopRecord, so the replay button can be shown.
	/// </summary>
	public bool RECORD { get; set; }

	public bool isEnable {
		get {
			return Everyplay.IsRecordingSupported();
		}
	}

	protected override void OnSingletoneCreated() {
	}

	protected override void OnSingletoneWillDelete() {
	}

	public void StartRecord(int levelNumber, string gameMode) {
		if(!isEnable)
			return;
		Everyplay.StartRecording();
		Everyplay.SetMetadata("level", levelNumber);
		Everyplay.SetMetadata("game_mode", gameMode);
	}

	public void StopRecord() {
		if(Everyplay.IsRecording())
			Everyplay.StopRecording();
	}

	public void RecPlayLast() {
		Everyplay.PlayLastRecording();
	}

	public void Show() {
		Everyplay.Show();
	}
}
