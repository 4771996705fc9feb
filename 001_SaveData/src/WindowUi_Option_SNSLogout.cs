/*
 * Logs the player out of the social network session from an options window, after first syncing
 * local data to the game server. Logout and the return to the previous world map page happen only
 * in OnGameServerEndProcess when the sync succeeds. A failed sync keeps the session and shows an
 * error. When not connected, nothing changes beyond a log line.
 */
using UnityEngine;

public class WindowUi_Option_SNSLogout : WindowUi
{
	//---------- Static Values,Fields,Properties.
	
	
	
	
	//---------- Values,Fields,Properties.
	
	void OnLogoutClicked()
	{
		if (MonoSingleton<SNS>.Instance.connected)
		{
			MonoSingleton<GameServer>.Instance.gameServerDataChecker.SetLocalDataChanged();
			Debug.Log("SnsLogout> sync data.");
			var checker = MonoSingleton<GameServer>.Instance.gameObject.GetComponent<GameServerChecker>();
			if (checker != null)
				checker.onEndProcess += OnGameServerEndProcess;
			checker.SyncData(true);
		}
		else
		{
			Debug.Log("SnsLogout> not connected.");
		}
	}
	
	#region - WindowUis's methods -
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
	#endregion
	
	
	
	
	
	// private -------------------
	void OnGameServerEndProcess(bool success)
	{
		// Unsubscribing first keeps this handler from reacting to later syncs run by the same
		// checker.
		var checker = MonoSingleton<GameServer>.Instance.gameObject.GetComponent<GameServerChecker>();
		if (checker != null)
			checker.onEndProcess -= OnGameServerEndProcess;
		
		if (success)
		{
			MonoSingleton<SNS>.Instance.Logout();
			Singleton<WorldMap>.Instance.MoveToPrevPage();
		}
		else
		{
			Debug.LogWarning("SnsLogout> fail to save user data to server..");
			MonoSingleton<InformMessage>.Instance.Show("Error: fail to save data.", 0);
		}
	}
}
