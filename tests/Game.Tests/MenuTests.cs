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
	public class MenuTests : IDisposable
	{
		readonly List<string> folders = new List<string>();

		string Folder()
		{
			folders.Add(NewDataFolder());
			return folders[folders.Count - 1];
		}

		public void Dispose()
		{
			foreach(string folder in folders)
				Directory.Delete(folder, true);
		}

		[Fact]
		public void J01_ObbCheckOffAndroidShowsTheErrorAndEscapeTwiceQuits()
		{
			NewRun(Folder());
			DownloadOBB obb = Make<DownloadOBB>("OBB");
			obb.manualDownloadUi = new GameObject("ManualDownload");
			obb.errorMessageUi = Make<UILabel>("Error", obb);
			obb.logUi = Make<UILabel>("Log", obb);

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
	}
}
