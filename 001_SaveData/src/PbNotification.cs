using UnityEngine;
using System;

/// <summary>
/// Local notifications scheduled while the game is paused: hearts full, and the end of a blocked
/// level's wait.
/// </summary>
public static class PbNotification {
	public class NotiData {
		public DateTime date;
		public string title;
		public string message;
	}

	public static void SetNotification() {
		var playerInfo = MonoSingleton<MyPlayerInfo>.Instance;
		var gameSetting = MonoSingleton<GameData>.Instance.gameSetting;

		// Each missing heart takes heartCreationTime, counted from the last heart created.
		if(playerInfo.remindOnFullOfHeart && playerInfo.heartCount < playerInfo.maxHeartCount) {
			var date = new DateTime(playerInfo.heartCreatedTime).AddSeconds((playerInfo.maxHeartCount - playerInfo.heartCount) * gameSetting.heartCreationTime);
			Schedule(date, "notification_heart_full");
		}

		// The next level is blocked when one of its parts was played; the wait counts from the last break.
		if(playerInfo.remindOnUnblockLevelDelayTime) {
			var playData = playerInfo.gamePlayInfo.FindLevelPlayInfo(playerInfo.clearedLevel + 1, GameModeData.ModeType.Normal);
			if(playData != null && playData.subLevelNumber > 0) {
				var date = new DateTime(playData.lastBreakTime).AddHours(gameSetting.unblocklevelDelayTime_Hour);
				if(date > DateTime.Now)
					Schedule(date, "notification_unblock_level");
			}
		}
	}

	public static void RemoveNotification() {
		MonoSingleton<PuzzleBreakerPlugin>.Instance.CancelScheduleLocalNotification();
	}

	static void Schedule(DateTime date, string messageKey) {
		var data = new NotiData();
		data.date = date;
		data.title = MonoSingleton<StringTable>.Instance.Get("notification_title");
		data.message = MonoSingleton<StringTable>.Instance.Get(messageKey);

		Debug.Log(string.Format("notification> {0}: {1}", date, data.message));
		MonoSingleton<PuzzleBreakerPlugin>.Instance.ScheduleLocalNotification(data);
	}
}
