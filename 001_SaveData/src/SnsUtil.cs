/*
 * Resets all local state: player back to default user, game data, SNS cache, then server data.
 */
using UnityEngine;

public class SNSUtil
{
	public static void ClearAllData()
	{
		MonoSingleton<MyPlayerInfo>.Instance.SetToDefaultUser();
		MonoSingleton<MyPlayerInfo>.Instance.ClearAllGameData();

		MonoSingleton<SNS>.Instance.RemoveLocalCacheData();

		MonoSingleton<GameServer>.Instance.RemoveAllData();
	}
}
