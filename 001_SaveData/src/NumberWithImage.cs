using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A number drawn with digit sprites ("number_0".."number_9", "number_comma", "number_dot") and
/// comma grouping, after a currency icon that can be switched off. Text with any other character,
/// such as a store price "$0.99", is shown in a label instead.
/// </summary>
public class NumberWithImage : MonoBehaviour {
	public UISprite icon;
	public UILabel label;
	public string spritePrefix = "number_";
	public int digitWidth = 20;

	private List<UISprite> digits = new List<UISprite>();

	public void SetNumber(int number) {
		SetNumber(UtilFunctions.CommaNumber(number));
	}

	public void SetNumber(float number) {
		SetNumber(number.ToString("#,0.##", CultureInfo.InvariantCulture));
	}

	public void SetNumber(string number) {
		if(number == null)
			number = string.Empty;

		bool drawn = true;
		foreach(char c in number) {
			if(DigitSpriteName(c) == null)
				drawn = false;
		}

		int count = drawn ? number.Length : 0;
		while(digits.Count < count) {
			digits.Add(NGUITools.AddWidget<UISprite>(gameObject));
		}
		for(int i = 0; i < digits.Count; i++) {
			digits[i].gameObject.SetActive(i < count);
			if(i < count) {
				digits[i].spriteName = DigitSpriteName(number[i]);
				digits[i].transform.localPosition = new Vector3(i * digitWidth, 0, 0);
			}
		}

		if(label == null && !drawn)
			label = NGUITools.AddWidget<UILabel>(gameObject);
		if(label != null) {
			label.text = drawn ? string.Empty : number;
			label.gameObject.SetActive(!drawn);
		}
	}

	public void ShowSprite(bool show) {
		Icon().gameObject.SetActive(show);
	}

	public void SetSprite(string spriteName) {
		Icon().spriteName = spriteName;
	}

	private UISprite Icon() {
		if(icon == null)
			icon = NGUITools.AddWidget<UISprite>(gameObject);
		return icon;
	}

	private string DigitSpriteName(char c) {
		if(c >= '0' && c <= '9')
			return spritePrefix + c;
		if(c == ',')
			return spritePrefix + "comma";
		if(c == '.')
			return spritePrefix + "dot";
		return null;
	}
}
