// Stand-in for Unity's Coroutine: a running coroutine that another can wait for.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal string methodName;
		internal MonoBehaviour owner;
		internal bool done;
		internal object waitingFor;
		internal Coroutine waiter;
		internal float resumeTime;
	}
}
