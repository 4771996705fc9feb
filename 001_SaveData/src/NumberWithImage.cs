using UnityEngine;

/// <summary>
/// A number drawn with digit sprites, with a currency icon.
/// </summary>
public class NumberWithImage : MonoBehaviour {
	public void SetNumber(int number) {
	}

	public void SetNumber(float number) {
	}

	public void SetNumber(string number) {
	}

	public void ShowSprite(bool show) {
	}

	public void SetSprite(string spriteName) {
	}
}
