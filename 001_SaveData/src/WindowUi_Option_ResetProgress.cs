/*
 * Resets the player's progress from an options window. When the social network session is
 * connected, local data is flagged as changed and a game server sync is started, and the wipe in
 * ClearData runs only from OnGameServerEndProcess after that sync succeeds. Offline, the wipe
 * happens at once. A failed sync leaves all data in place and shows an error message.
 */
using UnityEngine;

public class WindowUi_Option_ResetProgress : WindowUi
{
	//---------- Static Values,Fields,Properties.
	
	
	
	
	//---------- Values,Fields,Properties.
	
	protected override void OnWindowInit()
	{
		
	}

	protected override void OnWindowPrevShow()
	{
		
	}
	
	protected override void OnWindowShow()
	{
		
	}
	
	protected override void OnWindowPrevHide()
	{
		
	}
	
	protected override void OnWindowHide()
	{
		
	}
	
	protected override void OnAlphaChanged(float alpha)
	{
		
	}
	
	
	void OnResetClicked()
	{
		if (MonoSingleton<SNS>.Instance.connected)
		{
			// Local data is flagged as changed before SyncData(true) is requested, and clearing
			// waits for the checker's end callback.
			MonoSingleton<GameServer>.Instance.gameServerDataChecker.SetLocalDataChanged();
			Debug.Log("Reset Data> sync data.");
			var checker = MonoSingleton<GameServer>.Instance.gameObject.GetComponent<GameServerChecker>();
			if (checker != null)
				checker.onEndProcess += OnGameServerEndProcess;
			checker.SyncData(true);
		}
		else
		{
			ClearData();
		}
	}
	
	
	// private -------------------------------
	
	void ClearData()
	{
		// Game data is cleared before the local server cache is removed and the session logged
		// out, and only then does the world map return to the previous page.
		Debug.Log("Reset Data> Clear Data.");
		MonoSingleton<MyPlayerInfo>.Instance.ClearGameData();
		
		MonoSingleton<GameServer>.Instance.RemoveLocalCacheData();
		
		MonoSingleton<SNS>.Instance.Logout();
		Singleton<WorldMap>.Instance.MoveToPrevPage();
	}
	
	
	void OnGameServerEndProcess(bool success)
	{
		// The handler detaches itself first, so later syncs run by the same checker do not trigger
		// another reset.
		var checker = MonoSingleton<GameServer>.Instance.gameObject.GetComponent<GameServerChecker>();
		if (checker != null)
			checker.onEndProcess -= OnGameServerEndProcess;
		
		if (success)
		{
			ClearData();
		}
		else
		{
			Debug.LogWarning("Reset Data> fail to save user data to server..");
			MonoSingleton<InformMessage>.Instance.Show("Error: fail to save data.", 0);
		}
	}
}
