// Stand-in for Unity's TextAsset: a text file from Resources; ToString() gives its text, as in Unity.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string content;

		public TextAsset(string text)
		{
			content = text;
		}

		public string text
		{
			get { return content; }
		}

		public override string ToString()
		{
			return content;
		}
	}
}
