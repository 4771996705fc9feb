// Stand-in for the Everyplay recorder SDK: records nothing; logs what it is asked and keeps whether it records.
using UnityEngine;

public static class Everyplay
{
	static bool recording;
	static bool recorded;

	public static bool IsRecordingSupported()
	{
		return true;
	}

	public static bool IsRecording()
	{
		return recording;
	}

	public static void StartRecording()
	{
		recording = true;
		Debug.Log("Everyplay.StartRecording()");
	}

	public static void StopRecording()
	{
		recorded |= recording;
		recording = false;
		Debug.Log("Everyplay.StopRecording()");
	}

	public static void SetMetadata(string key, object value)
	{
		Debug.Log("Everyplay.SetMetadata(\"" + key + "\", " + value + ")");
	}

	public static void PlayLastRecording()
	{
		Debug.Log("Everyplay.PlayLastRecording()" + (recorded ? "" : ": nothing recorded"));
	}

	public static void Show()
	{
		Debug.Log("Everyplay.Show()");
	}
}
