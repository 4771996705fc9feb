// Stand-in for Unity's immediate-mode GUI: draws nothing; a button reports a click that the host or a test queued by its text.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static readonly HashSet<string> clickedButtons = new HashSet<string>();
		public static readonly Dictionary<string, string> typedText = new Dictionary<string, string>();

		public static string TextArea(Rect position, string text)
		{
			return text;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			string typed;
			if(typedText.TryGetValue(text ?? "", out typed)) {
				typedText.Remove(text ?? "");
				return typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
			}
			return text;
		}

		public static bool Button(Rect position, string text)
		{
			return clickedButtons.Remove(text);
		}
	}
}
