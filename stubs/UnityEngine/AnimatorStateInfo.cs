// Stand-in for Unity's AnimatorStateInfo: the hash of the Animator's current state.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int hash;

		public int nameHash
		{
			get { return hash; }
		}
	}
}
