/// <summary>
/// The native push and local-notification bridge that PuzzleBreakerPlugin calls.
/// </summary>
public interface IPuzzleBreakerPlugin {
	void Initialize();
	void RequestBundleId();
	void RegisterDevice(string senderId);
	string GetRegistrationId();
	void SetRegistrationId(string id);
	void LoadLastMessage();
	string GetLastMessage();
	void SetLastMessage(string message);
	void ScheduleLocalNotification(PbNotification.NotiData data);
	void CancelScheduleLocalNotification();
}
