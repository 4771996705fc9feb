// Stand-in for Unity's AndroidJavaRunnable: code for the Android UI thread, run at once here.
namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();
}
