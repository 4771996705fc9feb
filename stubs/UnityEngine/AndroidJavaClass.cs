// Stand-in for Unity's AndroidJavaClass: a Java class on the device bridge; calls are logged.
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
