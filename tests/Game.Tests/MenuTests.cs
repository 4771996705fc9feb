/*
 * Drives the title, intro and world-map screens with simulated clicks, key presses, touches and
 * engine time. It then checks window state, player currency, loaded scenes and saved files. Each
 * test begins a run on a data folder from Folder(), a new temporary folder that DataFolderTests
 * deletes in Dispose. The Engine.Run waits after each click give windows time to open or close
 * before the asserts read them. OpenLevel and Booster wrap the click-and-wait steps shared by the
 * level-info tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static Game.Tests.SceneHelpers_B;
using static Game.Tests.SceneHelpers_G;

namespace Game.Tests
{
	// J01, J08, J10–J17, J20–J22, J24, J30–J32: title, intro, world map and its windows.
	public class MenuTests : DataFolderTests
	{
		/// <summary>
		/// Clicks the numbered level's object on an already built world map, waits 1.5 s for the
		/// window to open, and returns the level-info window. The level must be one that opens this
		/// window; in J21, clicking level 4 opens WindowUi_UnlockLevel instead.
		/// </summary>
		static WindowUi_LevelInfo OpenLevel(int number)
		{
			UICamera.Click(Level(number).gameObject);
			Engine.Run(1.5f);
			return Window<WindowUi_LevelInfo>();
		}

		/// <summary>
		/// Picks the slot whose boosterType matches and clicks its icon. Array.Find returns null
		/// when no slot has that type, so the click would then throw NullReferenceException.
		/// </summary>
		static void Booster(WindowUi_LevelInfo window, BoosterData.BoosterType type)
		{
			UICamera.Click(Array.Find(window.boosterInfoUi.boosterSlots, s => s.boosterType == type).iconUi.gameObject);
		}

		[Fact]
		public void J01_ObbCheckOffAndroidShowsTheErrorAndEscapeTwiceQuits()
		{
			// NewRun only resets the engine and sets persistentDataPath, so the DownloadOBB fields
			// that the check writes to are wired by hand before the first Step.
			NewRun(Folder());
			DownloadOBB obb = Make<DownloadOBB>("OBB");
			obb.manualDownloadUi = new GameObject("ManualDownload");
			obb.errorMessageUi = Make<UILabel>("Error", obb);
			obb.logUi = Make<UILabel>("Log", obb);

			// After one step and one Escape, the error label must be filled and active but quit
			// must not yet be requested; only the second Escape requests it.
			Engine.Step();
			Input.PressKey(KeyCode.Escape);
			Engine.Step();

			Assert.Equal("Use GooglePlayDownloader only on Android device!", obb.errorMessageUi.text);
			Assert.True(obb.errorMessageUi.gameObject.activeSelf);
			Assert.False(Application.quitRequested);
			Input.PressKey(KeyCode.Escape);
			Engine.Step();
			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void J08_PlayWhileNotConnectedAsksToLogInAndCancelGoesToIntroThenWorldMap()
		{
			// The same flow runs twice on one folder, and the expected destination changes between
			// passes: Intro on the first, WorldMap on the second.
			string dir = Folder();
			foreach(string scene in new[] { "Intro", "WorldMap" }) {
				StartGame(dir);
				BuildLogin().SendMessage("OnPlayClicked");
				Engine.Run(1.5f);
				Assert.True(List.IsLastShowing("RequestFacebookLogin"));

				Window<WindowUi_RequestFacebookLogin>().SendMessage("OnSnsCancelClicked");

				Assert.True(Requested(scene));
				// The full load order is asserted, Loading first and then the target, so loading
				// the scene directly would fail this check.
				Assert.Equal(new[] { "Loading", scene }, Application.loadedLevels);
			}
		}

		[Fact]
		public void J10_BuyFullVersionOpensTheStoreLinkOfThePaidApp()
		{
			StartGame(Folder());
			// The bundle id sent here is "x.gameFree", and the expected market link below uses
			// "x.game", the same id without the "Free" suffix.
			MonoSingleton<PuzzleBreakerPlugin>.Instance.SendMessage("OnBundleId", "x.gameFree");
			BuildLogin().SendMessage("OnBuyClicked");
			Engine.Run(1.5f);

			Window<WindowUi_BuyFullVersion>().OnBuyClicked();

			Assert.Equal(new[] { "market://details?id=x.game" }, Application.openedUrls);
		}

		[Fact]
		public void J11_IntroPagesOnTapsAndTheLastTapGoesToTheWorldMap()
		{
			StartGame(Folder());
			Make<IntroManager>("IntroManager");
			Engine.Run(1.5f);
			IntroSet intro = (IntroSet)UnityEngine.Object.FindObjectOfType(typeof(IntroSet));

			// Covers pages 1 and 2. Each tap must move the intro set 2 units left per page (x =
			// −2, then −4, compared to 3 decimals) and set "start" on that page's animator, at
			// index page − 1.
			for(int page = 1; page < 3; page++) {
				Input.Mouse(0, true, Vector3.zero);
				Engine.Run(1.5f);
				Assert.Equal(-2f * page, intro.transform.localPosition.x, 3);
				Assert.True(intro.animator[page - 1].GetBool("start"));
			}
			// Two taps have loaded no scene. Only the third tap requests WorldMap.
			Assert.Empty(Application.loadedLevels);
			Input.Mouse(0, true, Vector3.zero);
			Assert.True(Requested("WorldMap"));
		}

		[Fact]
		public void J12_EscapeShowsQuitAndHidesItAgainAndQuitQuits()
		{
			StartGame(Folder());
			BuildLogin();
			Engine.Run(0.1f);

			// Escape toggles the quit window: the first press shows it, the second hides it so
			// nothing is showing, and the third shows it again so Quit can be clicked.
			Input.PressKey(KeyCode.Escape);
			Engine.Run(1.5f);
			Assert.True(List.IsLastShowing("Quit"));
			Input.PressKey(KeyCode.Escape);
			Engine.Run(1.5f);
			Assert.False(List.isShowing);
			Input.PressKey(KeyCode.Escape);
			Engine.Run(1.5f);
			Window<WindowUi_Quit>().SendMessage("OnQuitClicked");

			Assert.True(Application.quitRequested);
		}

		[Fact]
		public void J13_WorldMapShowsProgressAndALongDragMovesToTheNextChapter()
		{
			// Level 4 is cleared, so level 5 is playable and level 6 stays locked, with its
			// collider disabled so it cannot be clicked.
			StartGame(Folder()).gamePlayInfo.SetClearLevelInfo(4, 0);
			WorldMap map = BuildWorldMap();
			Engine.Run(0.1f);

			Chapter first = map.chapterManager.currentChapter;
			Assert.Equal(Level.State.Playable, Level(5).state);
			Assert.Equal(Level.State.Lock, Level(6).state);
			Assert.False(Level(6).collider.enabled);
			// Two short swipes, each below the threshold, do not add up.
			for(int swipe = 0; swipe < 2; swipe++) {
				// Each swipe is one frame with a −300 x touch delta, followed by a frame with no
				// touches, which ends that gesture before the next one.
				Input.touches = new[] { new Touch { deltaPosition = new Vector2(-300, 0) } };
				Engine.Step();
				Input.touches = new Touch[0];
				Engine.Step();
			}
			Engine.Run(1f);
			Assert.Same(first, map.chapterManager.currentChapter);
			// A mouse drag from x 600 to x 100 (500 pixels left), held for 1 s, must switch to
			// chapter 2 and deactivate the first chapter's object.
			Input.Mouse(0, true, new Vector3(600, 300, 0));
			Engine.Step();
			Input.mousePosition = new Vector3(100, 300, 0);
			Engine.Run(1f);
			Assert.Equal(2, map.chapterManager.currentChapter.chapterNumber);
			Assert.False(first.gameObject.activeSelf);
		}

		[Fact]
		public void J13_J20_APlayableLevelInTheNextChapterShowsThatChapterAndNamesItOpened()
		{
			// First half: the map is built with level 5 playable. Clearing level 7 and running
			// GameServerProcess must then move the map to chapter 2 and keep that chapter's object
			// active.
			MyPlayerInfo player = StartGame(Folder());
			player.gamePlayInfo.SetClearLevelInfo(4, 0);
			WorldMap map = BuildWorldMap();
			Engine.Run(0.1f);
			player.gamePlayInfo.SetClearLevelInfo(7, 0);
			GlobalPlayEvent.GameServerProcess(false, true);
			Engine.Run(1f);
			Assert.Equal(2, map.chapterManager.currentChapter.chapterNumber);
			Assert.True(map.chapterManager.currentChapter.gameObject.activeSelf);

			// Second half: a new run on a new folder. Played records a won level 7 with 1234
			// points on top of level 6 cleared.
			player = StartGame(Folder());
			player.gamePlayInfo.SetClearLevelInfo(6, 0);
			Played(player, 7, true, 1234);
			int opened = 0;
			// onNewChapterOpen is a static hook. The lambda copies the reported chapter into
			// opened, which stays 0 until the hook fires after Next.
			GlobalPlayEvent.onNewChapterOpen = number => opened = number;
			Loading.Load("WorldMap");
			Assert.True(Engine.RunUntil(() => List.IsLastShowing("LevelSuccessWindow"), 10f));
			Engine.Run(1.5f);
			UICamera.Click(Window<WindowUi_LevelSuccess>().nextButtonUi.gameObject);
			Assert.True(Engine.RunUntil(() => opened != 0, 5f));
			Assert.Equal(2, opened);
		}

		[Fact]
		public void J14_LevelInfoAndHighScoreWindowsAreFilledFromTheData()
		{
			// Level 5 is won with 1234 points and then ResetPlayInfo runs before the map is built.
			// The window must still show that score once Normal mode is chosen.
			MyPlayerInfo player = StartGame(Folder());
			player.gamePlayInfo.SetClearLevelInfo(4, 0);
			Played(player, 5, true, 1234);
			player.ResetPlayInfo();
			BuildWorldMap();
			Engine.Run(0.1f);

			WindowUi_LevelInfo window = OpenLevel(5);

			Assert.True(List.IsLastShowing("HighScoreWindow"));
			Assert.Equal("Level 5", window.levelNumberUi.text);
			Assert.Equal(GameModeData.ModeType.Nightmare, window.gameModeUi.selectedGameModeType);
			// In Nightmare, monster slot 0 shows turn count 3, HP 105 and damage 9. Switching to
			// Normal lowers its HP to 70 and shows the best score with a thousands separator,
			// "1,234".
			MonsterInfoUi archer = window.monsterInfos.monsterInfos[0];
			Assert.Equal(new[] { "3", "105", "9" }, new[] { archer.turnCountUi.text, archer.hpUi.text, archer.damageUi.text });
			window.gameModeUi.OnGameModeClicked_Normal();
			Engine.Run(1f);
			Assert.Equal("Best score 1,234", window.bestScoreUi.text);
			Assert.Equal("70", archer.hpUi.text);
			// Level 2 is cleared with no mode saved for it.
			window.CloseWindow();
			Engine.Run(1f);
			// Even without a saved mode, the window must open and show the level number.
			Assert.Equal("Level 2", OpenLevel(2).levelNumberUi.text);
		}

		[Fact]
		public void J15_BoostersReserveAndRefundGoldAndAFourthOrTooDearOneGivesTheToast()
		{
			// Gold starts at 100. shown holds the last total passed to onGoldChanged, so the
			// asserts read reported totals and not player.gold.
			MyPlayerInfo player = StartGame(Folder());
			player.AddGold(100);
			int shown = -1;
			player.onGoldChanged += (total, changed) => shown = total;
			BuildWorldMap();
			Engine.Run(0.1f);

			WindowUi_LevelInfo window = OpenLevel(1);
			// Selecting Portion reserves 50, leaving 50. Berserk then raises the need-gold toast
			// and leaves the total at 50.
			Booster(window, BoosterData.BoosterType.Portion);
			Assert.Equal(50, shown);
			Booster(window, BoosterData.BoosterType.Berserk);
			Assert.Equal(Text("popup_shop_alert_needgold"), Toast());
			Assert.Equal(50, shown);
			// Closing the window refunds every reservation, so the total is back to 100.
			window.CloseWindow();
			Engine.Run(1f);
			Assert.Equal(100, shown);

			// With 350 gold, the first three boosters reserve 200 (reported total 150) and the
			// fourth is refused with the boosters warning. player.gold still reads 350, so the
			// reservations are not taken from it.
			player.AddGold(250);
			window = OpenLevel(1);
			foreach(BoosterData.BoosterType type in new[] { BoosterData.BoosterType.Portion, BoosterData.BoosterType.SpeedUp, BoosterData.BoosterType.Berserk, BoosterData.BoosterType.MaxHp })
				Booster(window, type);
			Assert.Equal(150, shown);
			Assert.Equal(Text("worldmap_linfo_boosters_warning_1"), Toast());
			Assert.Equal(350, player.gold);
		}

		[Fact]
		public void J15_ARetryPreselectsTheLastBoostersWithTheirGoldReserved()
		{
			MyPlayerInfo player = StartGame(Folder());
			player.AddGold(100);
			int shown = -1;
			player.onGoldChanged += (total, changed) => shown = total;
			// SetLevelStart and SetLevelEnd record a lost level 1 played in Normal with Portion,
			// so loading WorldMap leads to the failed window.
			player.SetLevelStart(new Level.Info(1), GameModeData.ModeType.Normal, new List<BoosterData.BoosterType> { BoosterData.BoosterType.Portion });
			player.SetLevelEnd(false, new UserData.LevelPlayedData(1, 0, 0));
			Loading.Load("WorldMap");
			Assert.True(Engine.RunUntil(() => List.IsLastShowing("LevelFailedWindow"), 10f));
			Engine.Run(1.5f);
			UICamera.Click(Window<WindowUi_LevelFailed>().retryButtonUi.gameObject);
			Engine.Run(1.5f);

			WindowUi_LevelInfo window = Window<WindowUi_LevelInfo>();
			// After Retry, Portion is preselected and its 50 is already reserved (100 → 50).
			// Clicking Portion again deselects it and refunds the total to 100.
			Assert.Equal(new[] { BoosterData.BoosterType.Portion }, window.boosterInfoUi.GetSelectedBoosters());
			Assert.Equal(50, shown);
			Booster(window, BoosterData.BoosterType.Portion);
			Assert.Equal(100, shown);
		}

		[Fact]
		public void J16_PlayTakesAHeartPaysTheBoostersAndGoesIngame()
		{
			MyPlayerInfo player = StartGame(Folder());
			player.AddGold(100);
			BuildWorldMap();
			Engine.Run(0.1f);

			WindowUi_LevelInfo window = OpenLevel(1);
			Booster(window, BoosterData.BoosterType.Portion);
			// Play with Portion selected loads Ingame, leaves heartCount at 4, takes the reserved
			// 50 from player.gold and stores Portion as the last played booster.
			UICamera.Click(window.playButtonUi.gameObject);

			Assert.True(Requested("Ingame"));
			Assert.Equal(4, player.heartCount);
			Assert.Equal(50, player.gold);
			Assert.Equal(new[] { BoosterData.BoosterType.Portion }, player.lastPlayedBoosters);
		}

		[Fact]
		public void J17_NoHeartsShowsTheOutOfLivesWindowAndBuyOpensTheHeartShop()
		{
			MyPlayerInfo player = StartGame(Folder());
			// Hearts are drained one at a time until zero, so Play must show the out-of-lives
			// window instead of loading a scene.
			while(player.heartCount > 0)
				player.DecreaseHeartCount();
			BuildWorldMap();
			Engine.Run(0.1f);

			UICamera.Click(OpenLevel(1).playButtonUi.gameObject);
			Engine.Run(1.5f);
			Assert.True(List.IsLastShowing("NoMoreLivesWindow"));
			// Buy opens the shop on its heart tab with a heart item listed, and no level is
			// loaded.
			Window<WindowUi_NoMoreLives>().SendMessage("OnBuyClicked", Window<WindowUi_NoMoreLives>().gameObject);
			Engine.Run(1.5f);

			WindowUi_Shop shop = Window<WindowUi_Shop>();
			Assert.True(List.IsLastShowing("ShopWindow"));
			Assert.True(shop.typeUi_heart.value);
			Assert.Equal(ShopItemData.ItemType.Heart, shop.scrollGrid.GetComponentInChildren<WindowUi_ShopItem>().itemInfo.itemType);
			Assert.Empty(Application.loadedLevels);
		}

		[Fact]
		public void J20_AWinShowsSuccessAndAHeartAndNextOpensTheNextLevelAndALossOffersRetry()
		{
			// Both halves use the same folder.
			string dir = Folder();
			MyPlayerInfo player = StartGame(dir);
			player.gamePlayInfo.SetClearLevelInfo(4, 0);
			Played(player, 5, true, 1234);
			Loading.Load("WorldMap");
			Assert.True(Engine.RunUntil(() => List.IsLastShowing("LevelSuccessWindow"), 10f));
			Engine.Run(1.5f);
			// After the win, the heart count reads 5 and level 6 stays locked until Next. Next
			// unlocks level 6, the gold reads 1000, and the tutorial pointer sits on level 6 with
			// chapter movement locked until the next click.
			Assert.Equal(5, player.heartCount);
			Assert.Equal(Level.State.Lock, Level(6).state);

			UICamera.Click(Window<WindowUi_LevelSuccess>().nextButtonUi.gameObject);
			Assert.True(Engine.RunUntil(() => Level(6).state == Level.State.Playable, 5f));
			Engine.Run(1f);
			Assert.Equal(1000, player.gold);
			Assert.Equal(Level(6).transform.position, Singleton<WorldMap>.Instance.tutorialParentTm.GetComponentInChildren<WorldMapTutorial>().pointer.transform.position);
			Assert.True(Singleton<WorldMap>.Instance.lockChapterMovement);
			Input.Mouse(0, true, Vector3.zero);
			Engine.Step();
			Assert.False(Singleton<WorldMap>.Instance.lockChapterMovement);

			// Second half on the same folder: a lost level 6 with 99 points leads to the failed
			// window, and Retry opens level info for level 6.
			player = StartGame(dir);
			Played(player, 6, false, 99);
			Loading.Load("WorldMap");
			Assert.True(Engine.RunUntil(() => List.IsLastShowing("LevelFailedWindow"), 10f));
			Engine.Run(1.5f);
			UICamera.Click(Window<WindowUi_LevelFailed>().retryButtonUi.gameObject);
			Engine.Run(1.5f);
			Assert.True(List.IsLastShowing("LevelInfoWindow"));
			Assert.Equal("Level 6", Window<WindowUi_LevelInfo>().levelNumberUi.text);
		}

		[Fact]
		public void J21_DiamondsUnlockAllPartsOfALevelAndTooFewDisableTheButton()
		{
			// Starts with 4 diamonds and level 3 cleared, then clicks level 4, which opens the
			// unlock window rather than level info.
			MyPlayerInfo player = StartGame(Folder());
			player.gamePlayInfo.SetClearLevelInfo(3, 0);
			player.AddDiamond(4);
			BuildWorldMap();
			Engine.Run(0.1f);

			UICamera.Click(Level(4).gameObject);
			Engine.Run(1.5f);
			Window<WindowUi_UnlockLevel>().SendMessage("OnByInAppClicked", Level(4).gameObject);
			Engine.Run(1.5f);
			WindowUi_UnlockLevelUnlockNow unlock = Window<WindowUi_UnlockLevelUnlockNow>();
			// With 4 diamonds the unlock-now button is disabled. The check after reopening reads
			// the window instance fetched before closing.
			Assert.False(unlock.unlockLevelBtnUi.isEnabled);
			unlock.CloseWindow();
			Engine.Run(1.5f);
			// Adding 6 makes 10 diamonds, which enables the button. Unlocking spends 5, leaving 5,
			// sets clearedLevel to 4 and shows the completed panel. Dismissing the panel makes
			// level 5 playable.
			player.AddDiamond(6);
			Window<WindowUi_UnlockLevel>().SendMessage("OnByInAppClicked", Level(4).gameObject);
			Engine.Run(1.5f);
			Assert.True(unlock.unlockLevelBtnUi.isEnabled);

			unlock.SendMessage("OnUnlockClicked");
			Engine.Run(1.5f);
			Assert.Equal(5, player.diamond);
			Assert.Equal(4, player.clearedLevel);
			Assert.True(Window<WindowUi_UnlockLevel>().unlockCompleted.activeSelf);
			Window<WindowUi_UnlockLevel>().SendMessage("OnUnlockCompletedClicked", Level(4).gameObject);
			Assert.True(Engine.RunUntil(() => Level(5).state == Level.State.Playable, 5f));
		}

		[Fact]
		public void J22_ShopSellsAHeartForGoldAndRefusesWhenTheGoldIsShort()
		{
			MyPlayerInfo player = StartGame(Folder());
			player.AddGold(50);
			// The window is opened straight from the list. Init selects the heart item type before
			// the 1.5 s wait.
			WindowUi_Shop shop = (WindowUi_Shop)List.Show("ShopWindow");
			shop.Init(ShopItemData.ItemType.Heart);
			Engine.Run(1.5f);
			WindowUi_ShopItem row = shop.scrollGrid.GetComponentInChildren<WindowUi_ShopItem>();

			// 50 gold buys exactly one heart: 0 gold is left and hearts rise to 6. Reselecting the
			// row then disables Buy, and an OnBuyClicked sent directly still leaves the count at
			// 6.
			UICamera.Click(row.gameObject);
			shop.SendMessage("OnBuyClicked", shop.buyButton.gameObject);
			Assert.Equal(0, player.gold);
			Assert.Equal(6, player.heartCount);
			Assert.Equal(Text("popup_shop_alert_buyok"), Toast());
			UICamera.Click(row.gameObject);
			Assert.False(shop.buyButton.isEnabled);
			shop.SendMessage("OnBuyClicked", shop.buyButton.gameObject);
			Assert.Equal(6, player.heartCount);
		}

		[Fact]
		public void J24_SkillUpgradeWithEnoughGoldAndRefusedWithout()
		{
			MyPlayerInfo player = StartGame(Folder());
			player.gamePlayInfo.SetClearLevelInfo(5, 0);
			// 300 gold pays for one Bow upgrade and leaves 100, which disables the button. Sending
			// OnUpgradeClicked directly then leaves the grade at 1.
			player.AddGold(300);
			WindowUi_MyPlayerInfo window = (WindowUi_MyPlayerInfo)List.Show("MyPlayerInfoWindow");
			Engine.Run(1.5f);
			SkillSlotUi bow = window.skillSlotUis.Find(s => s.skillType == PlayerSkillUpgradeInfo.SkillType.Bow);

			UICamera.Click(bow.skillEvent.gameObject);
			UICamera.Click(window.upgradeBtnUi.gameObject);
			Engine.Run(3f);
			Assert.Equal(1, player.GetSKillUpgradeGrade(PlayerSkillUpgradeInfo.SkillType.Bow));
			Assert.Equal(100, player.gold);
			Assert.False(window.upgradeBtnUi.isEnabled);
			window.SendMessage("OnUpgradeClicked", window.upgradeBtnUi.gameObject);
			Engine.Run(3f);
			Assert.Equal(1, player.GetSKillUpgradeGrade(PlayerSkillUpgradeInfo.SkillType.Bow));
			int version;
			// The grade is also read back from PI_.info under persistentDataPath, indexed by the
			// skill enum's value, so the upgrade must have been written to disk.
			Assert.Equal(1, SaveData.Serializer.Deserialize<UserData.PlayerInfo>(Path.Combine(Application.persistentDataPath, "PI_.info"), out version).skillUpgradeInfo[(int)PlayerSkillUpgradeInfo.SkillType.Bow]);
		}

		[Fact]
		public void J30_OptionsOpenAndTheMusicButtonFlipsSpriteAndMute()
		{
			StartGame(Folder());
			WorldMapOptionUi option = BuildWorldMap().optionUi;
			Engine.Run(0.1f);

			// Opening the options must not also show the WorldMapTest panel. The music button both
			// changes the sprite name and mutes the background music.
			option.SendMessage("OnMainButtonClicked");
			Engine.Run(1.5f);
			Assert.True(List.IsLastShowing("OptionWindow"));
			Assert.True(option.functionsPanel.activeSelf);
			Assert.False(Singleton<WorldMapTest>.Instance.testPanel.activeSelf);
			option.SendMessage("OnBGMClicked");
			Assert.Equal("button_music_off", option.bgmSprite.spriteName);
			Assert.True(SoundManager.obj.MUTE_BGM);
		}

		/// <summary>
		/// Builds a world map and opens the options through its main button, then sends the handler
		/// to the options window, waiting for each window to open. The caller must start the game
		/// first.
		/// </summary>
		static void OpenOption(string handler)
		{
			WorldMapOptionUi option = BuildWorldMap().optionUi;
			Engine.Run(0.1f);
			option.SendMessage("OnMainButtonClicked");
			Engine.Run(1.5f);
			Window<WindowUi_Option>().SendMessage(handler);
			Engine.Run(1.5f);
		}

		[Fact]
		public void J31_JapaneseRelabelsFromTheJapaneseColumnAndReloadsTheTitle()
		{
			StartGame(Folder());
			OpenOption("OnLanguageClicked");
			WindowUi_Option_Language window = Window<WindowUi_Option_Language>();
			// A new label inside the language window gets a LanguageStingToLabel2 with a string
			// id, and one Step runs before the click.
			LanguageStingToLabel2 title = Make<UILabel>("Title", window).gameObject.AddComponent<LanguageStingToLabel2>();
			title.stringID = "shop_heart_desc";
			Engine.Step();

			UICamera.Click(window.japanUi.gameObject);

			// Clicking Japan stores the language's enum value under the "languageType" pref,
			// relabels with the "[ja] "-prefixed text and requests the Login scene.
			Assert.Equal((int)MySystemInfo.LanguageType.Japan, PlayerPrefs.GetInt("languageType"));
			Assert.StartsWith("[ja] ", title.GetComponent<UILabel>().text);
			Assert.True(Requested("Login"));
		}

		[Fact]
		public void J32_ResetProgressEmptiesThePlayDataAndReloadsTheTitle()
		{
			MyPlayerInfo player = StartGame(Folder());
			// The cleared level is saved to disk first so that the reset has stored progress to
			// empty.
			player.gamePlayInfo.SetClearLevelInfo(4, 0);
			player.gamePlayInfo.Save(true);
			OpenOption("OnResetProgressClicked");

			Window<WindowUi_Option_ResetProgress>().SendMessage("OnResetClicked");

			// No engine time runs after Reset. The Login request and the zeroed clearedLevel in
			// GPD_.info are checked right away.
			Assert.True(Requested("Login"));
			int version;
			Assert.Equal(0, SaveData.Serializer.Deserialize<UserData.GamePlayedData>(Path.Combine(Application.persistentDataPath, "GPD_.info"), out version).clearedLevel);
		}

		[Fact]
		public void PriceShowsGroupedDigitSpritesWithItsIconAndAStorePriceInTheLabel()
		{
			StartGame(Folder());
			// The price UI comes from the ShopItem prefab loaded from Resources.
			PriceUi price = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("WorldMap/PopupWindow/Items/ShopItem"))).GetComponent<WindowUi_ShopItem>().priceUi;
			NumberWithImage image = price.image;

			// A gold price of 1234 becomes one sprite per digit, with a comma sprite after the
			// thousands digit and the gold icon last. A local cash price goes into the label
			// instead and leaves no sprites.
			price.SetPrice(ConstTable.PriceType.Gold, 1234);
			Assert.Equal(new[] { "number_1", "number_comma", "number_2", "number_3", "number_4", "playerInfo_icon_gold" },
				Array.ConvertAll(image.GetComponentsInChildren<UISprite>(), s => s.spriteName));
			price.SetLocalCashPrice("$0.99");
			Assert.Equal("$0.99", image.label.text);
			Assert.Empty(image.GetComponentsInChildren<UISprite>());
		}
	}
}
