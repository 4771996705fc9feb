// Stand-in for NGUI's UILabel: a text widget.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
	public Font trueTypeFont;
	public FontStyle fontStyle;
	public int fontSize = 16;
	public bool supportEncoding = true;
	public NGUIText.SymbolStyle symbolStyle;

	public string processedText
	{
		get { return text; }
	}
}
