using UnityEngine;

/// <summary>
/// The test panel of the world map, shown with the option buttons in test mode only; its buttons
/// call the game's test hooks.
/// </summary>
public class WorldMapTest : Singleton<WorldMapTest> {
	public GameObject testPanel;

	public void ShowTestPanel(bool show) {
		TestSetting setting = MonoSingleton<TestData>.Instance.setting;
		testPanel.SetActive(show && setting != null && setting.testMode);
	}

	void OnMaxLifeClicked() {
		MonoSingleton<MyPlayerInfo>.Instance.SetToMaxLife();
	}

	void OnUnlockAllLevelsClicked() {
		Singleton<WorldMap>.Instance.chapterManager.UnlockAllLevels();
	}
}
