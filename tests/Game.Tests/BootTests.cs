/*
 * Checks start-up against the shipped data folder. Every test begins a fresh run over a data
 * folder, then drives the simulated frame loop or starts chosen singletons. It compares the game's
 * log, saved profile files and player state with values worked out separately from the same data
 * files. Rows and LevelNumbers read those files directly, so expected counts follow the shipped
 * data rather than fixed numbers. Profile tests save or write a profile, start a new run on the
 * same folder and check what comes back; the heart tests write a profile with a past heart time
 * and check the refill.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.SceneHelpers_B;

namespace Game.Tests
{
	// J02 boot, J03 data tables, J07 profile through MyPlayerInfo, J18 heart refill.
	public class BootTests : DataFolderTests
	{
		/// <summary>
		/// Gives the data rows of a tab-separated table. A first line that does not start with '#'
		/// is taken as a header and skipped, and a '#' first line is dropped by the filter; empty
		/// and '#' lines are dropped as well. For example, "h", "a", "", "#x", "b" gives "a", "b".
		/// </summary>
		static string[] Rows(string table)
		{
			string[] lines = File.ReadAllLines(Path.Combine(Resources.defaultRoot, "CSV", table + ".txt"));
			return lines.Skip(lines[0].StartsWith("#") ? 0 : 1).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
		}

		/// <summary>
		/// Counts distinct level numbers, taking the part of each file name between the first and
		/// second underscore. So level_006.txt and level_006_x.txt both count once, as 006.
		/// </summary>
		static int LevelNumbers()
		{
			return Directory.GetFiles(Path.Combine(Resources.defaultRoot, "XML", "Level"))
				.Select(f => Path.GetFileNameWithoutExtension(f).Split('_')[1]).Distinct().Count();
		}

		/// <summary>
		/// Writes a new-format profile straight into the folder for the next StartPlayer to read.
		/// Reset runs first so every other field has its reset value; the heart time is stored as
		/// DateTime ticks, with 5 as the maximum.
		/// </summary>
		static void SaveProfile(string dir, int hearts, DateTime heartCreated)
		{
			UserData.PlayerInfo info = new UserData.PlayerInfo();
			info.Reset();
			info.name = "Player";
			info.maxHeartCount = 5;
			info.heartCount = hearts;
			info.heartCreatedTime = heartCreated.Ticks;
			SaveData.Serializer.Serialze(info, Path.Combine(dir, "PI_.info"), 2);
		}

		[Fact]
		public void BootOnFreshDataFolderMakesTheDefaultUserAndGoesToLoginThroughLoading()
		{
			string dir = Folder();
			NewRun(dir);
			// The system language is set before boot, so the languageType saved in PlayerPrefs can
			// be checked against Japan at the end.
			Application.systemLanguage = SystemLanguage.Japanese;
			// Scene loads are simulated. Only Loading gets an object: a Loading component given a
			// new image object. Login loads nothing and only has to appear in loadedLevels.
			Application.sceneLoader = name => {
				if(name == "Loading")
					new GameObject("Loading").AddComponent<Loading>().uiImage = new GameObject("LoadingImage");
			};
			Program.StartPreloadScene();

			Assert.True(Engine.RunUntil(() => Application.loadedLevels.Contains("Login"), 10f));

			Assert.Equal(new[] { "Loading", "Login" }, Application.loadedLevels);
			Assert.Contains("Total level count: " + LevelNumbers(), Debug.log);
			Assert.Contains("Sound. eff: True, bgm: True", Debug.log);
			Assert.Contains("SNS connected: False", Debug.log);
			int version;
			Assert.Equal("Player", SaveData.Serializer.Deserialize<UserData.PlayerInfo>(Path.Combine(dir, "PI_.info"), out version).name);
			PlayerPrefs.Reload();
			Assert.Equal((int)MySystemInfo.LanguageType.Japan, PlayerPrefs.GetInt("languageType"));
			Assert.DoesNotContain(Debug.log, l => l.StartsWith("Error"));
		}

		[Fact]
		public void DataTablesLoadEveryRowShipped()
		{
			NewRun(Folder());

			StartFirst(typeof(GameData), typeof(MySystemInfo), typeof(StringTable), typeof(LevelFileList), typeof(ChapterFileList), typeof(TestData));

			Assert.Equal(LevelNumbers(), MonoSingleton<LevelFileList>.Instance.GetLevelCount());
			Assert.Contains("pre load level xml file count: " + Directory.GetFiles(Path.Combine(Resources.root, "XML", "Level")).Length, Debug.log);
			Assert.Contains("pre load chapter count: " + Directory.GetFiles(Path.Combine(Resources.root, "WorldMap", "Chapters")).Length, Debug.log);
			// StringTable counts distinct keys in the first column and ShopItem distinct values in
			// the second, so a repeated key counts once; the other tables count every row.
			Assert.Contains("StringTable count: " + Rows("language").Select(r => r.Split('\t')[0]).Distinct().Count(), Debug.log);
			Assert.Contains("ShopItem count: " + Rows("shop").Select(r => r.Split('\t')[1]).Distinct().Count(), Debug.log);
			Assert.Contains("Boost count: " + Rows("booster").Length, Debug.log);
			Assert.Contains("game item count: " + Rows("item").Length, Debug.log);
			Assert.Contains("Gamemode count: " + Rows("gamemode").Length, Debug.log);
			Assert.Contains("DailyReward data count: " + Rows("daily_reward").Length, Debug.log);
			Assert.NotNull(MonoSingleton<TestData>.Instance.setting);
			Assert.DoesNotContain(Debug.log, l => l.StartsWith("Error") || l.StartsWith("Warning"));
		}

		[Fact]
		public void AStringAskedForBeforeTheTableLoadsOrARowWithoutItsLanguageGivesThePlaceholder()
		{
			string dir = Folder();
			NewRun(dir);
			// Before any table is loaded, a lookup gives the nine-question-mark placeholder.
			Assert.Equal("?????????", MonoSingleton<StringTable>.Instance.Get("a"));

			Directory.CreateDirectory(Path.Combine(dir, "CSV"));
			// Row b has no tab, so it has a key but no text: it must give the placeholder, while c
			// after it must still load.
			File.WriteAllText(Path.Combine(dir, "CSV", "language.txt"), "a\tA\nb\nc\tC\n");
			Resources.root = dir;
			// Pending starts run only once Resources.root points at the folder just written, so
			// the table loads these rows.
			Engine.StartPending();
			Assert.Equal("C", MonoSingleton<StringTable>.Instance.Get("c"));
			Assert.Equal("?????????", MonoSingleton<StringTable>.Instance.Get("b"));
		}

		[Fact]
		public void MissingTableIsLoggedAndTheOthersLoad()
		{
			NewRun(Folder());
			// Every file is copied, so one table can be deleted without touching the shared data.
			string copy = Folder();
			foreach(string file in Directory.GetFiles(Resources.root, "*", SearchOption.AllDirectories)) {
				string target = Path.Combine(copy, Path.GetRelativePath(Resources.root, file));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
			File.Delete(Path.Combine(copy, "CSV", "shop.txt"));
			Resources.root = copy;

			StartFirst(typeof(GameData));

			Assert.Contains("Warning: fail to load shop-item file: CSV/shop", Debug.log);
			Assert.Contains("DailyReward data count: " + Rows("daily_reward").Length, Debug.log);
			// With the shop table missing, a gold lookup gives null instead of throwing.
			Assert.Null(MonoSingleton<GameData>.Instance.shopItemData.FindItemInfos(ShopItemData.ItemType.Gold));
		}

		[Fact]
		public void ProfileAndProgressSurvivePauseAndRestart()
		{
			string dir = Folder();
			NewRun(dir);
			MyPlayerInfo player = StartPlayer();
			player.AddGold(250);
			player.DecreaseHeartCount();
			player.gamePlayInfo.SetClearLevelInfo(3, 0);

			// The next run reads only from the folder, so the pause must have written gold, hearts
			// and progress.
			Engine.ApplicationPause(true);
			NewRun(dir);
			player = StartPlayer();

			Assert.Equal(250, player.gold);
			Assert.Equal(4, player.heartCount);
			Assert.Equal(3, player.clearedLevel);
		}

		[Fact]
		public void OldProfileIsConvertedAndDeleted()
		{
			string dir = Folder();
			NewRun(dir);
			// An old profile has one field per line. Here the name is the third line, the heart
			// count the sixth and gold the eighth. Its heart time is now, so no refill changes the
			// 3 hearts before the check.
			File.WriteAllLines(Path.Combine(dir, "PI.bin"), new[] { "p1", "user1", "Kim", "hello", "5", "3",
				DateTime.Now.Ticks.ToString(), "250", "7", "true", "false", "0", "0", "42" });

			MyPlayerInfo player = StartPlayer();

			// The old file is deleted on the first start. A second run must still find the values,
			// so they were written in the new format.
			Assert.False(File.Exists(Path.Combine(dir, "PI.bin")));
			NewRun(dir);
			player = StartPlayer();
			Assert.Equal("Kim", player.playerName);
			Assert.Equal(250, player.gold);
			Assert.Equal(3, player.heartCount);
		}

		[Fact]
		public void HeartsRefillForTimeAwayAndCountDownToTheNext()
		{
			string dir = Folder();
			NewRun(dir);
			// The asserts below expect 4 hearts and 295 to 300 seconds to the next. That matches
			// 40 minutes as two full 15-minute refills plus 10 minutes into the third.
			SaveProfile(dir, 2, DateTime.Now.AddMinutes(-40));

			MyPlayerInfo player = StartPlayer();
			int left = player.heartCountDownTimer.leftSeconds;
			// A pause and resume must add no heart and must not restart the countdown: it drops by
			// at most one second.
			Engine.ApplicationPause(true);
			Engine.ApplicationPause(false);
			Assert.Equal(4, player.heartCount);
			Assert.InRange(player.heartCountDownTimer.leftSeconds, left - 1, left);
			Engine.ApplicationPause(true);
			NewRun(dir);
			player = StartPlayer();
			// The heart display is made after the restart and must follow the player's hearts and
			// countdown.
			HeartUi ui = new GameObject("HeartUi").AddComponent<HeartUi>();
			ui.heartCountUi = new GameObject("HeartCount").AddComponent<UILabel>();
			ui.leftTimeUi = new GameObject("LeftTime").AddComponent<UILabel>();

			Assert.Equal(4, player.heartCount);
			Assert.InRange(player.heartCountDownTimer.leftSeconds, left - 1, left);
			Assert.InRange(left, 295, 300);
			// Sixty simulated seconds lower the countdown by about 60, and the label must show the
			// same value through SecondsToString.
			Engine.Run(60f);
			Assert.Equal("4", ui.heartCountUi.text);
			Assert.InRange(player.heartCountDownTimer.leftSeconds, left - 61, left - 59);
			Assert.Equal(UtilFunctions.SecondsToString(player.heartCountDownTimer.leftSeconds), ui.leftTimeUi.text);

			// Running for the remaining seconds must reach the fifth heart, after which the label
			// shows Full.
			Assert.True(Engine.RunUntil(() => player.heartCount == 5, left));
			Assert.Equal("5", ui.heartCountUi.text);
			Assert.Equal("Full", ui.leftTimeUi.text);
		}

		[Fact]
		public void HeartsForLongAbsenceStopAtTheMaximum()
		{
			string dir = Folder();
			NewRun(dir);
			// Three hours is far longer than refilling four hearts takes in the test above, so the
			// count stops at the maximum of 5 and the countdown stops.
			SaveProfile(dir, 1, DateTime.Now.AddHours(-3));

			MyPlayerInfo player = StartPlayer();

			Assert.Equal(5, player.heartCount);
			Assert.False(player.heartCountDownTimer.isProcessing);
		}
	}
}
