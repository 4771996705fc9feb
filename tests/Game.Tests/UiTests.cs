/*
 * Exercises the game's UI in an isolated data folder: the loading overlay between scenes, popup
 * windows opened by name through a WindowList, background music and its mute flag, tween
 * completion, prefab instancing and the world map's high layer. Each test first calls
 * SceneHelpers_B.NewRun with the shared folder. It then adds the components it needs and advances
 * the simulated clock with Engine.Run, Engine.Step or Engine.RunUntil before asserting. The window
 * tests call Engine.StartPending between building the list and showing a window. Dispose removes
 * the folder after each test, since xUnit builds a new instance for every test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// J04 loading overlay, J05 popup windows, J06 music and mute; tweens and placeholder prefabs under them.
	public class UiTests : IDisposable
	{
		/// <summary>
		/// A single folder per test instance; NewRun is handed it again when a test simulates a
		/// second run, so a setting saved in the first run, such as the music mute, is read back in
		/// the second.
		/// </summary>
		readonly string data = SceneHelpers_B.NewDataFolder();

		public void Dispose()
		{
			// Recursive delete, so everything the runs saved into the folder goes with it.
			Directory.Delete(data, true);
		}

		[Fact]
		public void J04_LoadGoesThroughTheLoadingOverlay()
		{
			SceneHelpers_B.NewRun(data);
			Program.AddSoundManager();
			UISprite image = null;
			float alphaShown = 0f;
			int ends = 0;
			// Runs on each level load: the "Loading" name builds the overlay with its image child,
			// and any later name records the image alpha at that moment and counts the overlay's
			// disappear-end events. Seeing alpha 1 here means the overlay was fully shown when
			// WorldMap loaded.
			Application.sceneLoader = name => {
				if(name == "Loading") {
					GameObject overlay = new GameObject("Loading");
					image = new GameObject("Image").AddComponent<UISprite>();
					image.transform.parent = overlay.transform;
					overlay.AddComponent<Loading>().uiImage = image.gameObject;
				}
				else {
					// Relies on the "Loading" branch having run first; otherwise image is still
					// null here.
					alphaShown = image.alpha;
					Loading.FindObject().onDisappearEnd += () => ends++;
				}
			};

			Loading.Load("WorldMap");

			// Waits up to 10 simulated seconds for the overlay to be gone and its disappear-end
			// event to have fired; the extra second then gives a repeated event the chance to push
			// ends above 1.
			Assert.True(Engine.RunUntil(() => Loading.FindObject() == null && ends > 0, 10f));
			Engine.Run(1f);
			Assert.Equal(new[] { "Loading", "WorldMap" }, Application.loadedLevels);
			Assert.Equal(1f, alphaShown);
			Assert.Equal(0f, image.alpha);
			Assert.Equal(Vector3.one, image.transform.localScale);
			Assert.Equal(1, ends);
		}

		[Fact]
		public void J05_WindowOpensUnderThePanelWithTheCoverAndItsCloseButtonHidesBoth()
		{
			SceneHelpers_B.NewRun(data);
			Program.AddSoundManager();
			WindowList list = SceneHelpers_C.AddWindowList();
			Engine.StartPending();

			// The name "Quit" must resolve to a WindowUi_Quit; parent and cover are checked only
			// after the open animation has ended.
			WindowUi window = list.Show("Quit");

			Assert.IsType<WindowUi_Quit>(window);
			Assert.True(Engine.RunUntil(() => !list.isAnimating, 5f));
			Assert.True(window.gameObject.activeInHierarchy);
			Assert.Same(list.parentPanel.transform, window.transform.parent);
			Assert.True(list.backGroundCover.activeSelf);

			// Clicking the window's child named Close must hide both the window and the background
			// cover and leave the list showing nothing.
			UICamera.Click(window.transform.Find("Close").gameObject);
			Assert.True(Engine.RunUntil(() => !list.isAnimating, 5f));
			Assert.False(window.gameObject.activeSelf);
			Assert.False(list.backGroundCover.activeSelf);
			Assert.False(list.isShowing);

			// An unknown name yields null and a logged error, and the test goes on running.
			Assert.Null(list.Show("NoSuchWindow"));
			Assert.Contains("Error: fail to find window prefab: NoSuchWindow", Debug.log);
		}

		[Fact]
		public void J05_WindowShownAgainWhileItHidesStaysShownAndHidesLater()
		{
			SceneHelpers_B.NewRun(data);
			Program.AddSoundManager();
			WindowList list = SceneHelpers_C.AddWindowList();
			Engine.StartPending();
			WindowUi window = list.Show("Quit");
			Assert.True(Engine.RunUntil(() => !list.isAnimating, 5f));

			// Show is called 0.1 s into the hide, while it is still animating; 2 s later the
			// window must be active at full scale, so the pending hide must not finish over it.
			window.Hide();
			Engine.Run(0.1f);
			window.Show(list);
			Engine.Run(2f);
			Assert.True(window.gameObject.activeSelf);
			Assert.Equal(Vector3.one, window.transform.localScale);

			// A later Hide still runs to completion.
			window.Hide();
			Engine.Run(2f);
			Assert.False(window.gameObject.activeSelf);
		}

		[Fact]
		public void J06_MusicPlaysFromItsPrefabAndMuteLastsIntoTheNextRun()
		{
			SceneHelpers_B.NewRun(data);
			SoundManager sound = Program.AddSoundManager();

			// After 1.5 s the track must be playing at volume 1 from the _BGM object, which is
			// parented under the manager.
			sound.BgmPlay("bgm_level_flight");
			Engine.Run(1.5f);
			AudioSource music = sound._BGM.GetComponent<AudioSource>();
			Assert.Equal("bgm_level_flight", music.clip.name);
			Assert.Same(sound.transform, music.transform.parent);
			Assert.True(music.isPlaying);
			Assert.Equal(1f, music.volume);

			// Muting stops playback at once, without advancing the clock.
			sound.MuteSet_BGM();
			Assert.False(music.isPlaying);

			// A new run on the same folder starts with MUTE_BGM already set, and BgmPlay then
			// leaves the music silent.
			SceneHelpers_B.NewRun(data);
			sound = Program.AddSoundManager();
			Assert.True(sound.MUTE_BGM);
			sound.BgmPlay("bgm_level_flight");
			Engine.Run(1.5f);
			Assert.False(sound._BGM.GetComponent<AudioSource>().isPlaying);
		}

		[Fact]
		public void J06_TheSameMusicStartedDuringItsFadeOutPlaysAndBerserkWhileMutedWithNoMusicStartsItsTrack()
		{
			SceneHelpers_B.NewRun(data);
			SoundManager sound = Program.AddSoundManager();
			sound.BgmPlay("bgm_level_flight");
			Engine.Run(1.5f);
			// One frame after the stop, the same track is requested again; 2 s later it must be
			// playing rather than left stopped by the stop that came before it.
			sound.BgmStop();
			Engine.Step();
			sound.BgmPlay("bgm_level_flight");
			Engine.Run(2f);
			Assert.True(sound._BGM != null && sound._BGM.GetComponent<AudioSource>().isPlaying);

			SceneHelpers_B.NewRun(data);
			sound = Program.AddSoundManager();
			// With the music muted and nothing playing, Berserk_Play must still create its track
			// object and log no error.
			sound.MuteSet_BGM();
			sound.Berserk_Play();
			Assert.NotNull(sound._Berserk);
			Assert.DoesNotContain(Debug.log, l => l.StartsWith("Error"));
		}

		// The names that the code opens (the last three have no opener in the code), each set up as its opener does.
		[Theory]
		[InlineData("BuyFullVersionWindow"), InlineData("RequestFacebookLogin"), InlineData("Quit"), InlineData("DailyRewardWindow")]
		[InlineData("LevelInfoWindow"), InlineData("HighScoreWindow"), InlineData("NoMoreLevels"), InlineData("NoMoreLivesWindow")]
		[InlineData("UnlockLevelWindow"), InlineData("UnlockLevelUnlockNowWindow"), InlineData("UnlockLevelDelayTimeWindow")]
		[InlineData("LevelSuccessWindow"), InlineData("LevelFailedWindow"), InlineData("RecordWindow"), InlineData("ShopWindow")]
		[InlineData("OptionWindow"), InlineData("OptionWindow_Language"), InlineData("OptionWindow_ResetProgress")]
		[InlineData("OptionWindow_Notifications"), InlineData("OptionWindow_SNSLogout"), InlineData("OptionWindow_Credit")]
		[InlineData("OptionWindow_Extra"), InlineData("MyPlayerInfoWindow"), InlineData("FriendMessageWindow"), InlineData("FriendListWindow")]
		public void EveryWindowOpensFromItsPlaceholder(string name)
		{
			SceneHelpers_B.NewRun(data);
			SceneHelpers_C.StartData();
			Program.AddSoundManager();
			WindowList list = SceneHelpers_C.AddWindowList();
			Engine.StartPending();

			WindowUi window = list.Show(name);
			Level.Info level = new Level.Info(4, 1, true);
			// Windows that need content get it before the open animation runs: the level windows
			// level 1, the unlock windows level (4, 1, true) with a count of 5, the delay window
			// the current ticks, and the shop the Heart item type.
			if(window is WindowUi_LevelInfo)
				((WindowUi_LevelInfo)window).SetLevel(new Level.Info(1), null, false);
			else if(window is WindowUi_HighScore)
				((WindowUi_HighScore)window).SetLevel(new Level.Info(1));
			else if(window is WindowUi_LevelSuccess)
				((WindowUi_LevelSuccess)window).SetLevel(new Level.Info(1));
			else if(window is WindowUi_LevelFailed)
				((WindowUi_LevelFailed)window).SetLevel(new Level.Info(1));
			else if(window is WindowUi_UnlockLevel)
				((WindowUi_UnlockLevel)window).SetLevel(level);
			else if(window is WindowUi_UnlockLevelUnlockNow)
				((WindowUi_UnlockLevelUnlockNow)window).SetInfo(level, 5);
			else if(window is WindowUi_UnlockLevelDelayTime)
				((WindowUi_UnlockLevelDelayTime)window).SetLastBreakTime(DateTime.Now.Ticks);
			else if(window is WindowUi_Shop)
				((WindowUi_Shop)window).Init(ShopItemData.ItemType.Heart);

			Assert.True(Engine.RunUntil(() => !list.isAnimating, 5f));
			Assert.True(window.gameObject.activeInHierarchy);
			// Opening may log neither errors nor exceptions.
			Assert.DoesNotContain(Debug.log, line => line.StartsWith("Error") || line.StartsWith("Exception"));
		}

		[Fact]
		public void TweenFinishCallbackFiresOnceAtItsDuration()
		{
			SceneHelpers_B.NewRun(data);
			GameObject go = new GameObject("Widget");
			UIWidget widget = go.AddComponent<UIWidget>();
			// Fades the widget's alpha to 0 over 1 s.
			TweenAlpha tween = TweenAlpha.Begin(go, 1f, 0f);
			int finished = 0;
			EventDelegate.Add(tween.onFinished, () => {
				Assert.Same(tween, UITweener.current);
				finished++;
			});

			// One frame short of the duration, the callback must not have fired and alpha must
			// still be above 0. The next frame reaches 1 s, fires it once with UITweener.current
			// set to this tween and leaves the tween disabled, so two more seconds add no call.
			Engine.Run(1f - Engine.frameTime);
			Assert.Equal(0, finished);
			Assert.True(widget.alpha > 0f);
			Engine.Run(Engine.frameTime);
			Assert.Equal(1, finished);
			Assert.Equal(0f, widget.alpha);
			Engine.Run(2f);
			Assert.Equal(1, finished);
			Assert.False(tween.enabled);
		}

		[Fact]
		public void InstantiatedPrefabHasItsOwnWidgets()
		{
			SceneHelpers_B.NewRun(data);
			GameObject prefab = (GameObject)Resources.Load("WorldMap/PopupWindow/Items/DailyRewardItem");

			// Two instances of one prefab must not share label objects: each gets its own day text
			// under itself, and the prefab's own label stays empty.
			WindowUi_DailyRewardItem a = ((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent<WindowUi_DailyRewardItem>();
			WindowUi_DailyRewardItem b = ((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent<WindowUi_DailyRewardItem>();
			a.SetInfo(1, "icon_gold", 100);
			b.SetInfo(2, "icon_heart", 1);

			Assert.Equal("1", a.dayUi.text);
			Assert.Equal("2", b.dayUi.text);
			Assert.Same(a.transform, a.dayUi.transform.parent);
			Assert.Equal("", prefab.GetComponent<WindowUi_DailyRewardItem>().dayUi.text);
		}

		// Effects on the world map's layers.
		[Fact]
		public void TheHighLayerFadesBackInWhenAChapterMoveEndsAfterItsFadeOut()
		{
			SceneHelpers_B.NewRun(data);
			GameObject layer = new GameObject("HighLayer");
			UISprite cloud = new GameObject("Cloud").AddComponent<UISprite>();
			cloud.transform.parent = layer.transform;
			cloud.gameObject.AddComponent<TweenPosition>();
			UpdateHighLayerOnMove high = layer.AddComponent<UpdateHighLayerOnMove>();
			Transform chapter = new GameObject("Chapter").transform;

			// SetStartObj fades the cloud to alpha 0 within the first second; SetEndObj on the
			// same chapter after that must bring it back to 1.
			high.SetStartObj(chapter);
			Engine.Run(1f);
			Assert.Equal(0f, cloud.alpha);
			high.SetEndObj(chapter);
			Engine.Run(1f);

			Assert.Equal(1f, cloud.alpha);
		}
	}
}
