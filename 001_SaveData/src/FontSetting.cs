using UnityEngine;

/// <summary>
/// Holds the font of a language's font prefab.
/// </summary>
public class FontSetting : MonoBehaviour {
	public Font Font;
}
