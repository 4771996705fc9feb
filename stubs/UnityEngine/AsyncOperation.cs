// Stand-in for Unity's AsyncOperation: finished at once here.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone
		{
			get { return true; }
		}
	}
}
