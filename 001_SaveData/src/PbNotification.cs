using System;

/// <summary>
/// Local notifications scheduled while the game is paused.
/// </summary>
public static class PbNotification {
	public class NotiData {
		public DateTime date;
		public string title;
		public string message;
	}

	public static void SetNotification() {
	}

	public static void RemoveNotification() {
	}
}
