/*
 * Reveals the label's text one character at a time, at charsPerSecond, pausing four times longer
 * after '.', '!', '?' or a line break; when done it restarts if loop is set, otherwise it removes
 * itself.
 */
using UnityEngine;

/// <summary>
/// Attach to a UILabel to make it produce a typewriter effect.
/// </summary>
[AddComponentMenu("NGUI/Examples/Typewriter Effect Loop")]
[RequireComponent(typeof(UILabel))]
public class TypewriterEffectLoop : MonoBehaviour
{
	UILabel mLabel;
	string mText;
	int mOffset = 0;
	float mNextChar = 0f;

	public int charsPerSecond = 40;
	public bool loop = true;

	void Update ()
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
			mLabel.supportEncoding = false;
			mLabel.symbolStyle = NGUIText.SymbolStyle.None;
			// Snapshot taken once; the label's text is overwritten from it on every step.
			mText = mLabel.processedText;
		}

		if (mOffset < mText.Length)
		{
			if (mNextChar <= Time.time)
			{
				charsPerSecond = Mathf.Max(1, charsPerSecond);

				// Periods are mini-pauses
				float delay = 1f / charsPerSecond;
				char c = mText[mOffset];
				if (c == '.' || c == '\n' || c == '!' || c == '?')
					delay *= 4f;
				mNextChar = Time.time + delay;
				mLabel.text = mText.Substring(0, ++mOffset);
			}
		}
		else if(loop)
		{
			mOffset = 0;
		}
		else
		{
			Destroy(this);
		}
	}
}
