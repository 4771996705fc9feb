using UnityEngine;

/// <summary>
/// The test panel of the world map.
/// </summary>
public class WorldMapTest : Singleton<WorldMapTest> {
	public void ShowTestPanel(bool show) {
	}
}
