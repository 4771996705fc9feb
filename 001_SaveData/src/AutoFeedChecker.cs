/*
 * Posts automatic social feed entries for play milestones, driven by the events that Init
 * subscribes to. Each handler takes its title from the string table and shares one description.
 * Values in PlayerPrefs keep posts from repeating: a one-time full-HP flag, the last posted
 * puzzle-match and monster-kill totals, and the time of the last skill-upgrade post. Clearing game
 * data deletes the flag and both totals, so those milestones can post again.
 */
using UnityEngine;

public class AutoFeedChecker {
	private const string		KEY_LevelClearWithFullHp = "SNS_LC_F_HP";
	private const string		KEY_PuzzleMatchCount = "SNS_P_M_C";
	private const string		KEY_MonsterKillCount = "SNS_M_K_C";
	private const string		KEY_SkillUpgradeTime = "SNS_S_U_T";
	private const int			feed_puzzleMatchCount = 5000;
	private const int			feed_monterKillCount = 100;
	/// <summary>
	/// 7*1*24*60*60 = 604800 seconds, so one skill-upgrade post is allowed per week.
	/// </summary>
	private const int			feed_skillUpgradeIngreTime = 7 * 1 * 24 * 60 * 60;	//shoud be seconds

	/// <summary>
	/// Subscribes every handler. Call it only once, because each extra call adds another
	/// subscription and every event would then post more than once.
	/// </summary>
	public void Init () {
		MonoSingleton<MyPlayerInfo>.Instance.onClearGameData += OnClearGameData;
		GlobalPlayEvent.onFirstLevelStart += OnFirstLevelStart;
		GlobalPlayEvent.onSkillUpgrade += OnSkillUpgrade;
		GlobalPlayEvent.onNewChapterOpen += OnNewChapterOpen;
		GlobalPlayEvent.onLevelClearWithFullHp += OnLevelClearWithFullHp;
		GlobalPlayEvent.onLevelCleared += OnLevelCleared;
	}

	private void OnClearGameData() {
		PlayerPrefs.DeleteKey(KEY_LevelClearWithFullHp);
		PlayerPrefs.DeleteKey(KEY_PuzzleMatchCount);
		PlayerPrefs.DeleteKey(KEY_MonsterKillCount);
	}

	private string GetDescription () {
		return MonoSingleton<StringTable>.Instance.Get("sns_wallpost_content_01");
	}

	private void OnFirstLevelStart() {
		MonoSingleton<SNS>.Instance.AutoFeed(
			MonoSingleton<StringTable>.Instance.Get("sns_wallpost_title_01"),
			GetDescription(), false);
	}

	/// <summary>
	/// Grades below 2 never post. An empty timestamp means there was no earlier post; otherwise at
	/// least a week must have passed since the stored time. Any exception, including a timestamp
	/// that DateTime.Parse rejects, lands in the catch. The catch overwrites the timestamp with
	/// now, so the next post can happen a week later.
	/// </summary>
	private void OnSkillUpgrade(PlayerSkillUpgradeInfo.SkillType skillType, int grade) {
		if( grade < 2 ) {
			return;
		}

		var timeStr = PlayerPrefs.GetString(KEY_SkillUpgradeTime);

		try {
			bool feedOk = false;

			if( string.IsNullOrEmpty(timeStr) ) {
				feedOk = true;
			} else {
				var stime = System.DateTime.Parse(timeStr);

				var dt = System.TimeSpan.FromTicks(System.DateTime.Now.Ticks - stime.Ticks);

				if( dt.TotalSeconds >= feed_skillUpgradeIngreTime ) {
					feedOk = true;
				}
			}

			if( feedOk ) {
				MonoSingleton<SNS>.Instance.AutoFeed(
					MonoSingleton<StringTable>.Instance.Get("sns_wallpost_title_02"),
					GetDescription(), false);

				PlayerPrefs.SetString(KEY_SkillUpgradeTime, System.DateTime.Now.ToString());
			}
		}
		catch(System.Exception exc) {
			Debug.LogWarning("fail to feed skill upgrade... " + exc.ToString());

			//할수없는 순간은 가차없이 지운다... 어쨌든 한번은 피드할 수 있으니깐!
			PlayerPrefs.SetString(KEY_SkillUpgradeTime, System.DateTime.Now.ToString());
		}
	}

	private void OnNewChapterOpen(int chapterNumber) {
		MonoSingleton<SNS>.Instance.AutoFeed(
			MonoSingleton<StringTable>.Instance.Get("sns_wallpost_title_03"),
			GetDescription(), false);
	}

	private void OnLevelClearWithFullHp() {
		if( PlayerPrefs.GetInt(KEY_LevelClearWithFullHp) > 0 ) {
			return;
		}
		
		// The flag is set before posting, so only the first full-HP clear posts until game data is
		// cleared.
		PlayerPrefs.SetInt(KEY_LevelClearWithFullHp, 1);

		MonoSingleton<SNS>.Instance.AutoFeed(
			MonoSingleton<StringTable>.Instance.Get("sns_wallpost_title_06"),
			GetDescription(), false);
	}

	private void OnLevelCleared(
		int levelNumber, int subLevelNumber, GameModeData.ModeType gameModeType,
		bool isNewlevel, bool succeed, int totalPuzzleMatchCount, int totalMonsterKillCount
	) {
		if( !succeed ) {
			return;
		}

		//퍼즐매치 카운드
		int preCount = PlayerPrefs.GetInt(KEY_PuzzleMatchCount);
		int gap = totalPuzzleMatchCount - preCount;

		if( gap > 0 ) {
			//해당구간_
			int matchCount = Mathf.FloorToInt(preCount / (float)feed_puzzleMatchCount) * feed_puzzleMatchCount;

			if( (totalPuzzleMatchCount - matchCount) >= feed_puzzleMatchCount ) {
				PlayerPrefs.SetInt(KEY_PuzzleMatchCount, totalPuzzleMatchCount);

				var title = string.Format(
					MonoSingleton<StringTable>.Instance.Get("sns_wallpost_title_05"), totalPuzzleMatchCount);

				MonoSingleton<SNS>.Instance.AutoFeed(title, GetDescription(), false);
			}
		}

		//몬스터 킬 카운트_
		int preMonsterKillCount = PlayerPrefs.GetInt(KEY_MonsterKillCount);
		int monsterGap = totalMonsterKillCount - preMonsterKillCount;

		if( monsterGap > 0 ) {
			//해당구간_
			int killCount = Mathf.FloorToInt(preMonsterKillCount / (float)feed_monterKillCount) * feed_monterKillCount;

			if( (totalMonsterKillCount - killCount) >= feed_monterKillCount ) {
				PlayerPrefs.SetInt(KEY_MonsterKillCount, totalMonsterKillCount);

				var title = string.Format(
					MonoSingleton<StringTable>.Instance.Get("sns_wallpost_title_04"), totalMonsterKillCount);

				MonoSingleton<SNS>.Instance.AutoFeed(title, GetDescription(), false);
			}
		}
	}
}
