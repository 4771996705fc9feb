/*
 * Sixty seconds after start and then every ten minutes, asks the game server to sync when SNS is
 * connected but the server is disabled.
 */
using UnityEngine;

public class GameServerConnectChecker : MonoBehaviour
{
    const float CONNECT_CHECK_TIME = 600f;

    void Start()
    {
        InvokeRepeating("Check", 60f, CONNECT_CHECK_TIME);
    }

    void Check()
    {
        if (!MonoSingleton<SNS>.Instance.connected)
            return;

        if (MonoSingleton<SNS>.Instance.connected && MonoSingleton<GameServer>.Instance.isEnable)
            return;

        MonoSingleton<GameServer>.Instance.Sync();
	}
}
