// Stand-in for Unity's Debug: the game's log, printed to the console and kept for the host and tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		public static readonly List<string> log = new List<string>();
		public static bool printToConsole = true;

		public static void Log(object message)
		{
			Write(LogType.Log, "", message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, "Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, "Error: ", message);
		}

		static void Write(LogType type, string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock(log) {
				log.Add(prefix + text);
			}
			if(printToConsole)
				Console.WriteLine(prefix + text);
			Application.LogCallback callback = Application.logCallback;
			if(callback != null)
				callback(text, "", type);
		}
	}
}
