/// <summary>
/// Implements IPuzzleBreakerPlugin with no native calls: the actions do nothing, both getters
/// return an empty string, and both setters discard their value.
/// </summary>
public class PuzzleBreakerPluginNone : IPuzzleBreakerPlugin {
	public PuzzleBreakerPluginNone() {
	}

	public void Initialize () {
		//nothing.
	}

	public void RequestBundleId() {
		//nothing.
	}

	public void RegisterDevice(string senderId) {
	}

	public string GetRegistrationId() {
		return string.Empty;
	}

	public void SetRegistrationId(string id) {
	}

	public void LoadLastMessage() {
	}

	public string GetLastMessage() {
		return string.Empty;
	}

	public void SetLastMessage(string message) {
	}

	public void ScheduleLocalNotification(PbNotification.NotiData data) {
	}

	public void CancelScheduleLocalNotification() {
	}
}
