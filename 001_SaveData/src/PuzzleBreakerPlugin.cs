/*
 * Singleton facade over an IPuzzleBreakerPlugin for the bundle id, push registration, the last
 * message and local notifications. init must run before any other member, because plugin is null
 * until then; init always creates the Android implementation. The On... methods receive results,
 * cache them in plugin, and then raise the matching callback if one is set.
 */
using UnityEngine;

public class PuzzleBreakerPlugin : MonoSingleton<PuzzleBreakerPlugin> {
	public delegate void CallBackFunc();

	public string			bundleId;

	public CallBackFunc		onRegisterSuccess;
	public CallBackFunc		onRegisterFail;

	public CallBackFunc		onLastMessageLoaded;

	private IPuzzleBreakerPlugin	plugin;

	public string registrationId {
		get {
			return plugin.GetRegistrationId();
		}
	}

	public string lastMessage {
		get {
			return plugin.GetLastMessage();
		}
	}

	public void init() {
		plugin = new PuzzleBreakerPluginAndroid();
		plugin.Initialize();
		plugin.RequestBundleId();
	}

	public void RegisterDevice(string senderId) {
		plugin.RegisterDevice(senderId);
	}

	public void LoadLastMessage() {
		plugin.LoadLastMessage();
	}


	public void ScheduleLocalNotification(PbNotification.NotiData data) {
		plugin.ScheduleLocalNotification(data);
	}

	public void CancelScheduleLocalNotification() {
		plugin.CancelScheduleLocalNotification();
	}

	/// <summary>
	/// The only place bundleId is set, in answer to the RequestBundleId call made by init.
	/// </summary>
	public void OnBundleId(string id) {
		bundleId = id;

		Debug.Log("PuzzleBreakerPlugin> bundle id: " + id);
	}

	public void OnLastMessageLoaded(string data) {
		if (null != data) {
			Debug.Log("PuzzleBreakerPlugin> OnLastMessageLoaded: " + data);
		}

		// Stored even when null, so lastMessage then returns null.
		plugin.SetLastMessage(data);

		if( null != onLastMessageLoaded ) {
			onLastMessageLoaded();
		}
	}

	public void OnRegistrationReviced(string regId) {
		Debug.Log("PuzzleBreakerPlugin> registration success. id: " + regId);

		plugin.SetRegistrationId(regId);

		if( null != onRegisterSuccess ) {
			onRegisterSuccess();
		}
	}

	public void OnRegistrationFailed() {
		Debug.Log("PuzzleBreakerPlugin> registration failed.");

		if( null != onRegisterFail ) {
			onRegisterFail();
		}
	}
}
