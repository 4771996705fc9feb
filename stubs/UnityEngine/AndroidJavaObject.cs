// Stand-in for Unity's Android bridge: there is no device, so calls are logged and return defaults.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Debug.Log("AndroidJavaObject(" + className + ")");
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("AndroidJava call " + className + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
			// Runs a single runnable argument at once, on the calling thread; in Unity the Java
			// side decides when and on which thread it runs.
			if(args != null && args.Length == 1 && args[0] is AndroidJavaRunnable)
				((AndroidJavaRunnable)args[0])();
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			return default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			Debug.Log("AndroidJava get " + className + "." + fieldName);
			if(typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(T);
		}
	}
}
