// Stand-in for Unity's legacy Animation component: remembers the clip it was asked to play.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public string playing;

		public bool Play(string animation)
		{
			playing = animation;
			return true;
		}
	}
}
