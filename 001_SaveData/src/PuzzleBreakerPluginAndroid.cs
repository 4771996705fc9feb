/*
 * Forwards each plugin call to a Java method of the same name on the current Unity activity, run
 * on its UI thread. It also caches the registration id and last message that the facade hands
 * back.
 */
using UnityEngine;

public class PuzzleBreakerPluginAndroid : IPuzzleBreakerPlugin {
	public string	registrationId = string.Empty;
	public string	lastMessage = string.Empty;

	public PuzzleBreakerPluginAndroid() {
	}

	public void Initialize () {
		//nothing.
	}

	public void RequestBundleId() {
		CallActivityFunction("RequestPackageName");
	}

	public void RegisterDevice(string senderId) {
		CallActivityFunction("GCMRgisterDevice", senderId);
	}

	public string GetRegistrationId() {
		return registrationId;
	}

	public void SetRegistrationId(string id) {
		registrationId = id;
	}

	public void LoadLastMessage() {
		CallActivityFunction("GCMLoadLastMessage");
	}

	public string GetLastMessage() {
		return lastMessage;
	}

	public void SetLastMessage(string message) {
		lastMessage = message;
	}

	public void ScheduleLocalNotification(PbNotification.NotiData data) {
		// Converts the target date to whole seconds from now, floored and sent as a string. A date
		// 90.7 seconds ahead sends "90"; a past date gives a negative count.
		System.TimeSpan delay = System.TimeSpan.FromTicks(data.date.Ticks - System.DateTime.Now.Ticks);

		CallActivityFunction("ScheduleLocalNotification", data.title, data.message, Mathf.FloorToInt((float)delay.TotalSeconds).ToString());
	}

	public void CancelScheduleLocalNotification() {
		CallActivityFunction("cancelAllScheduleNotification");
	}

	private void CallActivityFunction(string methodName, params object[] args){
		// Does nothing on any other platform, including the editor, so native calls have no effect
		// there.
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}

		try {
			AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activityObj = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			activityObj.Call(
				"runOnUiThread",
				new AndroidJavaRunnable(() => {
					activityObj.Call(methodName, args);
				})
			);
		}
		catch (System.Exception e) {
			Debug.LogWarning("PuzzleBreakerPlugin> error:\n" + e.Message);
		}
	}
}
