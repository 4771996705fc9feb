// Stand-in for Unity's AnimationInfo: the clip an Animator plays.
namespace UnityEngine
{
	public struct AnimationInfo
	{
		internal AnimationClip animationClip;

		public AnimationClip clip
		{
			get { return animationClip; }
		}
	}
}
