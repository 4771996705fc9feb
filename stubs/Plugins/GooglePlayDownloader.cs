// Stand-in for the Google Play expansion-file (OBB) downloader plug-in: this is not Android, so there is no expansion file.
using UnityEngine;

public static class GooglePlayDownloader
{
	public static void Init(string publicKey)
	{
		Debug.Log("GooglePlayDownloader.Init");
	}

	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static string GetExpansionFilePath()
	{
		return null;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return null;
	}

	public static string GetPatchOBBPath(string expansionFilePath)
	{
		return null;
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader.FetchOBB");
	}
}
