using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
	// [D] A fresh engine and data folder holding the singletons that SNS and the player's profile start with.
	static class SceneHelpers_D
	{
		public static string NewGame()
		{
			Engine.Reset();
			string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Application.persistentDataPath = dir;
			GlobalPlayEvent.onFirstLevelStart = null;
			GlobalPlayEvent.onSkillUpgrade = null;
			GlobalPlayEvent.onNewChapterOpen = null;
			GlobalPlayEvent.onLevelClearWithFullHp = null;
			GlobalPlayEvent.onLevelCleared = null;
			SignIn.SignInService.refuseNextLogin = false;
			object[] started = { GameData.Instance, MySystemInfo.Instance, StringTable.Instance, MyPlayerInfo.Instance, SNS.Instance };
			Engine.Step();
			return dir;
		}

		/// <summary>Adds a component to a new object whose fields are set before its Awake.</summary>
		public static T Build<T>(Action<T> setFields) where T : Component
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			T c = go.AddComponent<T>();
			setFields(c);
			go.SetActive(true);
			return c;
		}

		/// <summary>The Login scene: its sound, windows and title with the connect and buy buttons.</summary>
		public static Login TitleScene()
		{
			Program.AddSoundManager();
			SceneHelpers_C.AddWindowList();
			return Build<Login>(l => {
				l.connectBtnUi = new GameObject("Connect").AddComponent<UIButton>();
				l.buyBtnUi = new GameObject("Buy").AddComponent<UIButton>();
			});
		}

		public static T ReadSave<T>(string dir, string file) where T : SaveDataInterface, new()
		{
			int version;
			return SaveData.Serializer.Deserialize<T>(Path.Combine(dir, file), out version);
		}
	}
}
