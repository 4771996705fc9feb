/*
 * Drives the Ingame board and the scenes around it through the simulated frame loop. Most tests
 * start a level or scene over the instance's own data folder and act as the player would, with
 * swipes, clicks, key presses and messages. They let the loop settle, then check board tags,
 * score, turns, hearts, diamonds, loaded scenes and the log. Dispose restores the dataPath and
 * platform kept at construction and deletes the folder, because every test shares the one static
 * engine. The helpers read shipped level files and flatten the 8×8 board into 64 tags; the last
 * tests call the match rule, combo, motion-time and earthquake code directly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using MatchRule;
using Xunit;
using static Game.Tests.SceneHelpers_F;

namespace Game.Tests
{
	// J34–J40, J42–J45: the Ingame scene, the recorder, ads, debug keys, the level editor; the board's rules.
	public class IngameTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own data folder, deleted
		/// in Dispose.
		/// </summary>
		readonly string dir = SceneHelpers_B.NewDataFolder();
		/// <summary>
		/// The dataPath and platform are kept so Dispose can restore them after a test changes the
		/// shared static Application.
		/// </summary>
		readonly string dataPath = Application.dataPath;
		readonly RuntimePlatform platform = Application.platform;

		public void Dispose()
		{
			Application.dataPath = dataPath;
			Application.platform = platform;
			Directory.Delete(dir, true);
		}

		static MyPlayerInfo Player
		{
			get { return MonoSingleton<MyPlayerInfo>.Instance; }
		}

		/// <summary>
		/// A level file is eight or more tab-separated tags per line; the tests compare the first
		/// eight of each line.
		/// </summary>
		static string[] Lines(string level)
		{
			return File.ReadAllLines(Path.Combine(Resources.defaultRoot, "XML", "Level", level + ".txt"));
		}

		/// <summary>
		/// Flattens a grid in x-major order: n 0 to 7 are x 0 with y 0 to 7, and n 8 is x 1, y 0.
		/// Read against the level files, each file line is therefore one x column.
		/// </summary>
		static string[] Tags(Func<int, int, GameObject> cell)
		{
			return Enumerable.Range(0, 64).Select(n => cell(n / 8, n % 8).tag).ToArray();
		}

		static string[] BoardTags()
		{
			return Tags((x, y) => BlockManager.obj._BlockList[x, y].gameObject);
		}

		/// <summary>
		/// 1000 damage loses the level. Then it waits up to 5 simulated seconds for the continue
		/// offer, which the losing tests answer.
		/// </summary>
		static void Lose()
		{
			PlayerInfo.obj._PlayerHP.HP_Damage2(1000);
			Assert.True(Engine.RunUntil(() => BlockManager.obj._ContinueView != null, 5f));
		}

		[Fact]
		public void BoardIsBuiltFromTheLevelFileAndASwapMakingThreeRemovesScoresAndRefills()
		{
			StartLevel(dir, 6);
			// Each board column must hold the first eight tags of the matching level-file line.
			Assert.Equal(Lines("level_006").SelectMany(l => l.Split('\t').Take(8)), BoardTags());

			// The swap at (0,0) must make a match: one turn counts, at least three blocks match
			// for at least 30 points, and the refill leaves no Blank cell.
			Swipe(0, 0, 0, 1);
			Settle();

			Assert.Equal(1, PlayerInfo._TurnCount);
			Assert.True(BlockManager.puzzleMatched >= 3);
			Assert.True(PlayerInfo._TotalScore >= 30);
			Assert.DoesNotContain("Blank", BoardTags());
		}

		[Fact]
		public void AMatchShootsTheTargetedMonsterAndMonstersWhoseTurnCountEndsStrikeAndLock()
		{
			StartLevel(dir, 6);
			MonsterInfo info = MonsterInfo.obj;
			// Clicking monster 1 makes it the target, so the match's shot must lower only its HP.
			MonsterManager.obj._MonsterList[1].SendMessage("OnMouseDown");
			Assert.Equal(1, info._TargetIndex);
			// Every monster is set to attack on its next turn. Those with a skill are made to use
			// it (rate 100) and skill-less ones get rate 0, so the locks and freezes below come
			// from skills.
			foreach(MonsterManager.Monster monster in info._Monster) {
				monster._TurnCount_Current = 1;
				monster._Skill._Rate = monster._Skill._Skill == MonsterCode_Skill.None ? 0 : 100;
			}

			Swipe(0, 0, 0, 1);
			Settle();

			Assert.True(info._MonsterHP[1].valueCurrent < info._Monster[1]._Hp);
			Assert.Equal(info._MonsterHP[0].valueMax, info._MonsterHP[0].valueCurrent);
			Assert.True(Ingame_hp._PlayerHp < 100);
			Block[] blocks = BlockManager.obj._BlockList.Cast<Block>().ToArray();
			Assert.Contains(blocks, b => b.LockChk);
			Assert.Equal(2, blocks.Count(b => b.FreezerChk));
			Assert.DoesNotContain(blocks, b => b.Target != null && b.Target.activeSelf);
			// The turn label carries NGUI's white colour tag before the count 3.
			Assert.Equal("[ffffff]3", info._TurnCount[0].text);
		}

		[Fact]
		public void LevelOneShowsTheTutorialAndTakesOnlyTheShownSwap()
		{
			StartLevel(dir, 1);
			Assert.True(BlockManager._Tutorial);
			Tutorial tutorial = (Tutorial)UnityEngine.Object.FindObjectOfType(typeof(Tutorial));

			// A swap other than the one shown is refused: no turn counts and the red block at
			// (3,7) stays.
			Swipe(2, 7, 1, 0);
			Assert.Equal(0, PlayerInfo._TurnCount);
			Assert.Equal("Red", BlockManager.obj._BlockList[3, 7].tag);

			// Each step shows the table's text for its key until its swap is made and the hint is clicked away.
			int[][] swaps = { new[] { 3, 7, 0, -1 }, new[] { 3, 3, -1, 0 }, new[] { 5, 7, 0, -1 }, new[] { 5, 6, 0, -1 } };
			for(int step = 0; step < tutorial._Explain.Length; step++) {
				Engine.Run(1f);
				Assert.NotEqual("?????????", tutorial._Label.text);
				Assert.Equal(StringTable.Instance.Get(tutorial._Explain[step]), tutorial._Label.text);
				// Only the first four steps have a swap; a later step only needs its hint clicked
				// away.
				if(step < swaps.Length) {
					Swipe(swaps[step][0], swaps[step][1], swaps[step][2], swaps[step][3]);
					Settle();
					Assert.Equal(step + 1, PlayerInfo._TurnCount);
					Assert.False(BlockManager._PASS);
				}
				// The first shown swap matches exactly three blocks.
				if(step == 0)
					Assert.Equal(3, BlockManager.puzzleMatched);
				Input.Mouse(0, true, Vector3.zero);
			}
			// After the last step the tutorial ends.
			Engine.Run(1f);
			Assert.False(BlockManager._Tutorial);
		}

		[Fact]
		public void PauseThenRestartSpendsAHeartAndExitGoesToTheWorldMap()
		{
			BlockManager board = StartLevel(dir, 6);
			Player.DecreaseHeartCount();
			board.Click_Pause();
			Assert.True(BlockManager.PAUSE);
			Engine.Run(1f);
			// The option view is driven through its message handlers; three seconds let the scene
			// change finish.
			board._OptionView.SendMessage("Click_Restart");
			Engine.Run(3f);
			Assert.Equal(2, Player.heartCount);
			Assert.Equal(new[] { "Loading", "Ingame" }, Application.loadedLevels);

			board = StartLevel(dir, 6);
			board.Click_Pause();
			Engine.Run(1f);
			board._OptionView.SendMessage("Click_Exit");
			Engine.Run(3f);
			Assert.Equal(new[] { "Loading", "WorldMap" }, Application.loadedLevels);
			// Leaving by Exit does not count as a success for the last played level.
			Assert.False(Player.isSuccessOfLastPlayedLevel);
		}

		[Fact]
		public void AllMonstersDeadWinsSavesTheResultAndGoesToTheWorldMap()
		{
			BlockManager board = StartLevel(dir, 6);
			// Killing all three monsters directly gives a win. The wait covers the win sequence
			// until both the OK button and an epic chest exist.
			for(int i = 0; i < 3; i++)
				MonsterInfo.obj.MonsterHit(i, 1000, 5, Vector3.zero, null);
			Assert.True(Engine.RunUntil(() => GameObject.Find("OK") != null && GameObject.FindObjectOfType(typeof(ChestEpic)) != null, 20f));
			Assert.True(PlayerInfo._TotalScore >= 100 * board._BonusRate);
			((ChestEpic)GameObject.FindObjectOfType(typeof(ChestEpic))).SendMessage("OnMouseDown");
			Engine.Run(1.5f);
			Assert.True(Player.gold >= 300);

			UICamera.Click(GameObject.Find("OK"));
			Engine.Run(3f);
			Assert.Equal("WorldMap", Application.loadedLevels.Last());
			// The pause saves, so a fresh GamePlayInfo loaded from the folder must show level 6
			// cleared with this run's score as the best.
			Engine.ApplicationPause(true);

			GamePlayInfo saved = new GamePlayInfo();
			saved.Load();
			Assert.Equal(6, saved.clearedLevel);
			Assert.Equal(PlayerInfo._TotalScore, saved.bestScore);
		}

		[Fact]
		public void LosingWithFiveDiamondsContinuesForTwoAndWithTooFewOpensTheShop()
		{
			BlockManager board = StartLevel(dir, 6);
			// A continue costs two diamonds: from 5 the first leaves 3, restores HP to 50 and
			// keeps the game running.
			Player.AddDiamond(5);
			Lose();
			board._ContinueView.SendMessage("Click_Yes");
			Assert.Equal(3, Player.diamond);
			Assert.Equal(50, Ingame_hp._PlayerHp);
			Assert.False(BlockManager.END);

			// Spending two more leaves 1, too few for a continue, so Yes must end the game and
			// open the shop window instead.
			Player.SpendDiamond(2);
			SceneHelpers_C.AddWindowList();
			Engine.Run(1f);
			Lose();
			board._ContinueView.SendMessage("Click_Yes");
			Engine.Run(1f);
			Assert.Equal(1, Player.diamond);
			Assert.True(BlockManager.END);
			Assert.NotNull(GameObject.FindObjectOfType(typeof(WindowUi_Shop)));
		}

		[Fact]
		public void APotionIsBoughtAndDrunk()
		{
			StartLevel(dir, 6);
			// One diamond buys one HP potion.
			Player.AddDiamond(1);
			ItemShop shop = (ItemShop)GameObject.FindObjectOfType(typeof(ItemShop));
			shop.Potion();
			shop.SendMessage("Buy");
			Assert.Equal(0, Player.diamond);
			Assert.Equal(1, Player.GetGameItemCount(GameItemInfo.ItemType.HP_Recharger));

			// From full HP, 50 damage and one potion end at 80, and the potion is used up.
			PlayerInfo.obj._PlayerHP.HP_Damage(50);
			shop.SendMessage("Use");
			Assert.Equal(80, Ingame_hp._PlayerHp);
			Assert.Equal(0, Player.GetGameItemCount(GameItemInfo.ItemType.HP_Recharger));
			// Hiding the popup clears the shop flag within half a second.
			shop.PopUpHide();
			Engine.Run(0.5f);
			Assert.False(ItemShop.ITEM_SHOP);
		}

		[Fact]
		public void TheRecordBoosterRecordsTheLevelAndOffersTheReplay()
		{
			// The Record booster starts a recording tagged with level 6. The Everyplay calls are
			// checked only through the lines they write to the log.
			BlockManager board = StartLevel(dir, 6, GameModeData.ModeType.Normal, null, BoosterData.BoosterType.Record);
			Assert.Contains("Everyplay.StartRecording()", Debug.log);
			Assert.Contains("Everyplay.SetMetadata(\"level\", 6)", Debug.log);

			// Losing stops the recording and shows the replay button, which plays the last
			// recording.
			Lose();
			Assert.Contains("Everyplay.StopRecording()", Debug.log);
			Assert.True(board._everyPlayButton.activeSelf);
			MonsterManager.obj.SendMessage("RecPlayLast");
			Assert.Contains("Everyplay.PlayLastRecording()", Debug.log);
		}

		[Fact]
		public void TheAdTestScreenShowsHidesAndDestroysTheChosenBannerAndShowsAnInterstitial()
		{
			SceneHelpers_B.NewRun(dir);
			GameObject screen = new GameObject("AdMobTest");
			// The screen stays inactive until its lists and change handlers are set, and only then
			// is activated.
			screen.SetActive(false);
			AdMobTest test = screen.AddComponent<AdMobTest>();
			test.bannerSizeList = new GameObject("Size").AddComponent<UIPopupList>();
			test.bannerPosList = new GameObject("Position").AddComponent<UIPopupList>();
			EventDelegate.Add(test.bannerSizeList.onChange, test.OnBannerSizeSelected);
			EventDelegate.Add(test.bannerPosList.onChange, test.OnBannerPosSelected);
			screen.SetActive(true);
			bool loaded = false, closed = false;
			// These callbacks record that the interstitial loaded successfully and was closed.
			MonoSingleton<AdMobController>.Instance.onInterstitialLoaded = ok => loaded = ok;
			MonoSingleton<AdMobController>.Instance.onInterstitialClosed = () => closed = true;

			test.bannerSizeList.value = "BANNER";
			test.bannerPosList.value = "LowerCenter";
			test.OnBannerShowClicked();
			test.OnBannerHideClicked();
			test.OnBannerDestroyClicked();
			test.OnInterstitialShowClicked();

			// The AdMob log lines must come in exactly this order: the banner's four states at the
			// chosen size and position, then the interstitial loaded, shown and closed.
			Assert.Equal(new[] { "created", "shown", "hidden", "destroyed" }.Select(s => "AdMob banner " + s + ": BANNER at LowerCenter")
				.Concat(new[] { "loaded", "shown", "closed" }.Select(s => "AdMob interstitial " + s)), Debug.log.Where(l => l.StartsWith("AdMob")));
			Assert.True(loaded && closed);
		}

		[Fact]
		public void KeyMMutesKeyEKillsAllMonstersAndTestModeShowsTheLog()
		{
			StartLevel(dir, 6);
			// One step lets key M be read: it mutes the music and saves the mute in PlayerPrefs as
			// 1.
			Input.PressKey(KeyCode.M);
			Engine.Step();
			Assert.True(SoundManager.obj.MUTE_BGM);
			Assert.Equal(1, PlayerPrefs.GetInt("SoundMute_BGM"));

			// Key E kills every monster, so the level ends and each monster's code becomes None.
			Input.PressKey(KeyCode.E);
			Assert.True(Engine.RunUntil(() => BlockManager.END, 10f));
			Assert.All(MonsterInfo.obj._Monster, m => Assert.Equal(MonsterCode.None, m._Code));

			// With test mode on for release, the log loader adds an InGameLog to the player, which
			// then shows later log lines.
			MonoSingleton<TestData>.Instance.setting.testModeOnRelease = true;
			new GameObject("InGameLogLoader").AddComponent<InGameLogLoader>();
			Engine.Step();
			Debug.Log("a line of the game's log");
			Assert.Contains("a line of the game's log", Player.GetComponent<InGameLog>().text);
		}

		[Fact]
		public void TheEditorsDefaultTestModeShowsTheLog()
		{
			SceneHelpers_B.NewRun(dir);
			SceneHelpers_B.StartFirst(typeof(GameData), typeof(TestData), typeof(MyPlayerInfo));
			// The setting is left as it is; the Windows editor platform alone must be enough for
			// the loader to add the log.
			Application.platform = RuntimePlatform.WindowsEditor;
			new GameObject("InGameLogLoader").AddComponent<InGameLogLoader>();
			Engine.Step();
			Assert.NotNull(Player.GetComponent<InGameLog>());
		}

		[Fact]
		public void TheLevelEditorLoadsChangesAndWritesALevelFileThatReadsBackEqual()
		{
			SceneHelpers_B.NewRun(dir);
			// Resources are copied into the folder, so the editor writes its new level file there
			// and not into the shipped data.
			string root = CopyResources(dir);
			Application.platform = RuntimePlatform.WindowsPlayer;
			Load("Editor");
			Engine.Step();
			// The empty text field gets the level name, and Load XML on the next step loads that
			// level into the editor grid.
			GUI.typedText[""] = "level_006";
			GUI.clickedButtons.Add("Load XML");
			Engine.Step();
			LevelManager editor = LevelManager.obj;
			// The editor grid holds GameObjects directly, so Tags reads them without going through
			// a Block.
			Assert.Equal(Lines("level_006").SelectMany(l => l.Split('\t').Take(8)), Tags((x, y) => editor._BlockList[x, y]));

			// A Red block from the palette is picked, then cell (0,0) is clicked to paint it.
			UICamera.Click(DesignMangaer.obj.GetComponentsInChildren<UI_Block>().First(b => b.tag == "Red").gameObject);
			UICamera.Click(editor._BlockList[0, 0]);
			GUI.typedText["level_006"] = "level_900";
			GUI.clickedButtons.Add("Creator XML");
			Engine.Step();
			string[] expected = Lines("level_006");
			// Only the first cell of the first line changes to Red, which is cell (0,0) in the
			// order Tags reads.
			expected[0] = "Red" + expected[0].Substring(expected[0].IndexOf('\t'));
			Assert.Equal(expected, File.ReadAllLines(Path.Combine(root, "XML", "Level", "level_900.txt")));

			// Loading again reads level_900, the name now in the field, and must give back the
			// painted grid.
			GUI.clickedButtons.Add("Load XML");
			Engine.Step();
			Assert.Equal(expected.SelectMany(l => l.Split('\t').Take(8)), Tags((x, y) => editor._BlockList[x, y]));
		}

		/// <summary>
		/// Cases: a straight three makes no special block, four make 4, five make 6, an L of five
		/// makes 5, and two reds, a gap and a red with one red below match nothing.
		/// </summary>
		[Theory]
		[InlineData("RRR", 0, 0, Match.BlockMatchType.Straight, 3, 0)]
		[InlineData("RRRR", 1, 0, Match.BlockMatchType.Straight, 4, 4)]
		[InlineData("RRRRR", 2, 0, Match.BlockMatchType.Straight, 5, 6)]
		[InlineData("RRR|R|R", 0, 0, Match.BlockMatchType.L, 5, 5)]
		[InlineData("RR.R|.R", 0, 0, Match.BlockMatchType.Not, 0, 0)]
		public void MatchRuleFindsRunsAndTheSpecialBlockTheyMake(string rows, int x, int y, Match.BlockMatchType type, int count, int special)
		{
			// lines[j][i] is cell (i,j). 'R' gives Red and every other cell a unique tag, so only
			// R cells can match. For example, "RRR|R|R" puts Red at (0,0), (1,0), (2,0), (0,1) and
			// (0,2), an L of five.
			string[,] tags = new string[8, 8];
			string[] lines = rows.Split('|');
			for(int i = 0; i < 8; i++)
				for(int j = 0; j < 8; j++)
					tags[i, j] = j < lines.Length && i < lines[j].Length && lines[j][i] == 'R' ? "Red" : "Other" + i + j;
			int[,] marked = new int[8, 8], specials = new int[8, 8];

			// The check starts from (x,y). marked gets each cell of the run once, so its sum
			// equals the count; specials holds the special block made at (x,y).
			Match.sBlockMatch2 found = Match.BlockDestroyCheck(new Match.sBlockMatch2 { x = x, y = y, tag = "Red" }, marked, tags, specials);

			Assert.Equal(type, found.type);
			Assert.Equal(count, found.cnt);
			Assert.Equal(special, specials[x, y]);
			Assert.Equal(count, marked.Cast<int>().Sum());
		}

		[Fact]
		public void OnlyAColourThatMatchesAgainKeepsItsCombo()
		{
			StartLevel(dir, 6);
			PlayerInfo player = PlayerInfo.obj;
			// White is checked twice and saved, and Gold only after the save. ComboInit must then
			// clear Gold's combo while White keeps its own, with 2 as the best combo.
			player.ComboCheck("White", Vector3.zero, 0);
			player.ComboCheck("White", Vector3.zero, 0);
			player.ComboSave();
			player.ComboCheck("Gold", Vector3.zero, 0);
			player.ComboInit();

			Assert.Equal(0, player._CheckCombo[5, 0]);
			Assert.Equal(1, player._CheckCombo[1, 0]);
			Assert.Equal(2, BlockManager.bestCombo);
			Assert.Equal(30, PlayerInfo._TotalScore);
		}

		[Fact]
		public void FourInARowMakesASpecialBlockWhileLockAndFreezerTakeTheHit()
		{
			// Colours follow (x + 2y) mod 4, so neighbours in x differ by 1 and in y by 2, and no
			// run exists outside the cells the test sets.
			string[] colours = { "Blue", "Green", "Purple", "White" };
			string[,] cells = new string[8, 8];
			for(int x = 0; x < 8; x++)
				for(int y = 0; y < 8; y++)
					cells[x, y] = colours[(x + 2 * y) % 4];
			// Reds at (0,0), (1,0), (3,0) and (2,1) with Gold at (2,0): moving (2,1) into (2,0)
			// makes four reds in a row. The locked GoldL and the frozen Goldf sit below it at
			// (2,2) and (2,3).
			cells[0, 0] = cells[1, 0] = cells[3, 0] = cells[2, 1] = "Red";
			cells[2, 0] = "Gold";
			cells[2, 2] = "GoldL";
			cells[2, 3] = "Goldf";
			// Each line is one x column of eight tab-ended tags, the order the level files and
			// Tags use.
			string layout = string.Join("\n", Enumerable.Range(0, 8).Select(x => string.Concat(Enumerable.Range(0, 8).Select(y => cells[x, y] + "\t"))));
			BlockManager board = StartLevel(dir, 6, GameModeData.ModeType.Normal, layout);
			Block locked = board._BlockList[2, 2], frozen = board._BlockList[2, 3];
			Assert.True(locked.LockChk && frozen.FreezerChk);

			// A swipe from the frozen block is refused and counts no turn.
			Swipe(2, 3, 1, 0);
			Assert.Equal(0, PlayerInfo._TurnCount);
			Swipe(2, 1, 0, -1);
			Settle();

			// The special block appears at (2,0). Lock and freezer each lose their cover while
			// their blocks stay, and the four reds score 40.
			Assert.Equal(BlockManager.BlockDestroyType.Special4, board._BlockList[2, 0]._Type._Type);
			Assert.True(!locked.LockChk && locked.gameObject.activeSelf);
			Assert.True(!frozen.FreezerChk && frozen.gameObject.activeSelf);
			Assert.Equal(40, PlayerInfo._TotalScore);
		}

		[Fact]
		public void HardcoreScalesTheMonstersAndTheRewards()
		{
			// Level 6's first monster and first item drop after Hardcore scaling are compared with
			// fixed values from the shipped data.
			BlockManager board = StartLevel(dir, 6, GameModeData.ModeType.Hardcore);
			MonsterManager.Monster archer = MonsterManager.obj._MonsterSetup[0];
			Assert.Equal(140, archer._Hp);
			Assert.Equal(140, MonsterInfo.obj._MonsterHP[0].valueMax);
			Assert.Equal(10, archer._Atk);
			Assert.Equal(4, archer._AtkRandom);
			Assert.Equal(40, archer._Skill._Rate);
			Assert.Equal(60, MonsterManager.obj._ItemSetup[0]._DropRate);
			Assert.Equal(13, board._BonusRate);
		}

		// Monster attack waves and motion timings.
		[Fact]
		public void ASecondQueuedAttackWaveKeepsTheBoardWaiting()
		{
			StartLevel(dir, 6);
			MonsterManager.Monster[] monsters = MonsterInfo.obj._Monster;
			// Turn counts at 0 and skills off make each monster in a wave just attack.
			foreach(MonsterManager.Monster monster in monsters) {
				monster._TurnCount_Current = 0;
				monster._Skill._Rate = 0;
			}

			MonsterManager.obj.MonsterAttack(new[] { 0, 1, 1 });
			MonsterManager.obj.MonsterAttack(new[] { 1, 0, 1 });

			// Both waves are queued at once. Monster 0's count changes while monster 1's is still
			// 0 and the attack flag is up, so the second wave runs only after the first and the
			// board waits for both.
			Assert.True(Engine.RunUntil(() => monsters[0]._TurnCount_Current != 0, 10f));
			Assert.Equal(0, monsters[1]._TurnCount_Current);
			Assert.True(MonsterManager.MONSTER_ATK);
			Assert.True(Engine.RunUntil(() => !MonsterManager.MONSTER_ATK, 10f));
			Assert.NotEqual(0, monsters[1]._TurnCount_Current);
		}

		[Fact]
		public void AFireGolemAttackWaitsForTheFireGolemMotion()
		{
			MotionTime motion = new GameObject("MotionTime").AddComponent<MotionTime>();
			// Stone and fire golems get different times, so a wait of 2 shows the fire golem's
			// time was chosen.
			motion._Golem_Stone1 = motion._Golem_Stone2 = 1f;
			motion._Golem_Fire1 = motion._Golem_Fire2 = 2f;
			MonsterCode code = MonsterCode.golem_fire;
			float atk = 0, wait = 0;

			motion.AtackMotionCheck(ref code, ref atk, ref wait);

			Assert.Equal(2f, wait);
		}

		// Obstacles, the spawn table and a win with no recorded level.
		static string Layout(Action<string[,]> change)
		{
			// Uses the same run-free colour base as the tests above; change then sets the test's
			// cells, and the result has one tab-separated line per x column.
			string[] colours = { "Blue", "Green", "Purple", "White" };
			string[,] cells = new string[8, 8];
			for(int x = 0; x < 8; x++)
				for(int y = 0; y < 8; y++)
					cells[x, y] = colours[(x + 2 * y) % 4];
			change(cells);
			return string.Join("\n", Enumerable.Range(0, 8).Select(x => string.Concat(Enumerable.Range(0, 8).Select(y => cells[x, y] + "\t"))));
		}

		[Fact]
		public void AGradeTwoFreezerHitOnceStaysWithTheGradeOneSprite()
		{
			// GoldF at (2,3) is a grade-two freezer. After the match hits it once, it must stay
			// frozen and show the freezer1 sprite.
			BlockManager board = StartLevel(dir, 6, GameModeData.ModeType.Normal, Layout(cells => {
				cells[0, 0] = cells[1, 0] = cells[2, 1] = "Red";
				cells[2, 0] = cells[2, 2] = "Gold";
				cells[2, 3] = "GoldF";
			}));
			Block frozen = board._BlockList[2, 3];
			Swipe(2, 1, 0, -1);
			Settle();

			Assert.True(frozen.FreezerChk);
			Assert.Equal("freezer1", frozen.Freezer.GetComponent<UISprite>().spriteName);
		}

		[Fact]
		public void TheThirdEarthquakeSetsLockedPiecesIntoTheirOwnRows()
		{
			BlockManager board = StartLevel(dir, 6);
			// The earthquake reads this block object array, filled here only at slot 3.
			board._BlockS_Object = new GameObject[14];
			board._BlockS_Object[3] = new GameObject("WoodChest1");
			board.SkillEarthquake3(LockType.Locker, 3);
			Engine.Run(2f);

			// Every block must sit at its row's height, 128 units per row below the start point:
			// row 7 at the start, row 0 at 896 below it.
			for(int x = 0; x < 8; x++)
				for(int y = 0; y < 8; y++)
					Assert.Equal(board._BlockPoint_Start.y - 128 * (7 - y), board._BlockList[x, y].transform.localPosition.y);
			// Exactly three locked pieces, as asked for.
			Assert.Equal(3, board._BlockList.Cast<Block>().Count(b => b.LockChk));
		}

		[Fact]
		public void AColourWithASpawnRatioOfZeroNeverFalls()
		{
			string csv = Path.Combine(CopyResources(dir), "CSV", "level.txt");
			// In level 6's row of the level table, columns 6 to 11 become 34, 33, 0, 0, 0 and 33,
			// which sum to 100, so only three colours keep a share.
			File.WriteAllLines(csv, File.ReadAllLines(csv).Select(l => l.StartsWith("6\t")
				? string.Join("\t", l.Split('\t').Select((c, i) => i < 6 || i > 11 ? c : new[] { "34", "33", "0", "0", "0", "33" }[i - 6])) : l));
			BlockManager board = StartLevel(dir, 6, GameModeData.ModeType.Normal, string.Join("\n", Lines("level_006")));
			board._BlockS_Object = new GameObject[14];
			board._BlockS_Object[3] = new GameObject("WoodChest1");

			// Each quake brings eight blocks from the table into the top row; 13 go through all its 100 slots.
			var fallen = new System.Collections.Generic.HashSet<string>();
			for(int n = 0; n < 13; n++) {
				board.SkillEarthquake2(LockType.Locker, 0);
				Engine.Run(1.5f);
				// Only the top row, y 7, is collected after each quake.
				fallen.UnionWith(Enumerable.Range(0, 8).Select(x => board._BlockList[x, 7].tag));
			}
			Assert.Equal(new[] { "Blue", "Green", "Red" }, fallen.OrderBy(t => t));
		}

		[Fact]
		public void AWinWithNoRecordedLevelStillShowsTheWinPanel()
		{
			StartLevel(dir, 6);
			// ResetPlayInfo clears the play records, so no level is recorded; the win must still
			// reach the OK button of the win panel.
			Player.ResetPlayInfo();
			for(int i = 0; i < 3; i++)
				MonsterInfo.obj.MonsterHit(i, 1000, 5, Vector3.zero, null);
			Assert.True(Engine.RunUntil(() => GameObject.Find("OK") != null, 20f));
		}
	}
}
