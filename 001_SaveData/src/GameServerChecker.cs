/*
 * Runs one game server sync at a time and saves progress on gameplay events. SyncData sets
 * isSyncing, shows the working UI and asks for the server number; its callbacks then upload local
 * level data if the save numbers call for it, request the list, resend queued failed requests and
 * refresh the friend list when needed, each step handing control to the next until EndProcess
 * clears isSyncing and hides the UI. Level clears, diamond purchases and skill upgrades each make
 * their own save call outside this chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameServerChecker : MonoBehaviour
{
    public delegate void OnStartProcess();
    public delegate void OnEndProcess(bool success);
    
    /// <summary>
    /// Copy of the level codes sent by the current SaveLocalInfos call, so OnSaveLocalInfos removes
    /// exactly those codes once the save succeeds.
    /// </summary>
    List<int> updateLevelCodes = new List<int>();
    
    /// <summary>
    /// Makes SyncData do nothing while a chain is running; set in StartProcess, cleared in
    /// EndProcess or Init.
    /// </summary>
    public bool isSyncing = false;

    public event OnStartProcess onStartProcess;
    public event OnEndProcess onEndProcess;

    /// <summary>
    /// Hooks SNS, gameplay and player-info events, then loads the stored save numbers and failed
    /// requests that later checks compare against.
    /// </summary>
    void Start()
    {
        MonoSingleton<SNS>.Instance.onInitializeDone += OnSNSInitializeDone;

		GlobalPlayEvent.onEnterWorld += OnEnterWorld;
		GlobalPlayEvent.onLevelCleared += OnLevelCleared;
		GlobalPlayEvent.onItemBuy += OnItemBuy;
		GlobalPlayEvent.onSkillUpgrade += OnSkillUpgrade;
        MonoSingleton<MyPlayerInfo>.Instance.onMyNameChanged += OnMyNameChanged;
        MonoSingleton<MyPlayerInfo>.Instance.onClearGameData += OnClearGameData;

		MonoSingleton<GameServer>.Instance.gameServerDataChecker.Load();
    }

    /// <summary>
    /// Clears the guard without running EndProcess, so a later SyncData can start even if an
    /// earlier chain never finished.
    /// </summary>
    public void Init()
    {
        isSyncing = false;
    }
    
    public void SyncData(bool showBlockSprite)
    {
        if (isSyncing)
            return;


        Debug.Log("ServerChecker> sync data.");

        StartProcess(showBlockSprite);
        
		MonoSingleton<GameServer>.Instance.RequestServerNumber(OnServerNumberReceived);
    }

    void OnSNSInitializeDone()
    {
        Debug.Log(string.Format("ServerChecker> already login: {0}, need to save: {1}", 
                      MonoSingleton<SNS>.Instance.alreadyLogined, 
		                 MonoSingleton<GameServer>.Instance.gameServerDataChecker.NeedToSaveDataToServer()));

        SyncData(true);
    }

	void OnEnterWorld()
	{
        // Syncs on world entry only when the game server is disabled, SNS is connected and the
        // device reports some network reachability.
        if (!MonoSingleton<GameServer>.Instance.isEnable && 
            MonoSingleton<SNS>.Instance.connected &&
            Application.internetReachability != NetworkReachability.NotReachable)
        {
		    SyncData(false);
        }
	}

    void OnMyNameChanged(string name)
    {
        // An empty player id after a name change is treated as a logout and disables the game
        // server.
        if (string.IsNullOrEmpty(MonoSingleton<MyPlayerInfo>.Instance.id))
        {
            Debug.Log("ServerChecker> logout.. disable game server.");
            MonoSingleton<GameServer>.Instance.DisableServer();
        }
    }

    void OnClearGameData()
    {
        // With local at zero and a nonzero server number, e.g. server 5, NeedToSaveDataToServer
        // returns false.
        MonoSingleton<GameServer>.Instance.gameServerDataChecker.ResetLocalSaveNumber();
    }

    IEnumerator EndProcessOnNextFrame(bool success)
    {
        yield return null;
        
        EndProcess(success);
    }

    void OnLevelCleared(int levelNumber, int subLevelNumber, GameModeData.ModeType gameModeType, bool isNewlevel, bool succeed, int totalPuzzleMatchCount, int totalMonsterKillCount)
	{
		// Only successful clears are saved; the null callback leaves the result unhandled here.
		if (!succeed)
            return;

		MonoSingleton<GameServer>.Instance.SaveLevelPlayInfo(levelNumber, subLevelNumber, gameModeType, null);
	}

	void OnItemBuy(ShopItemData.ItemType itemType)
	{
		if (itemType != ShopItemData.ItemType.Diamond)
            return;

		MonoSingleton<GameServer>.Instance.SaveUserInfo(null);
	}

	void OnSkillUpgrade(PlayerSkillUpgradeInfo.SkillType skillType, int grade)
	{
		MonoSingleton<GameServer>.Instance.SaveUserInfo(null);
	}

    void StartProcess(bool showBlockSprite)
    {
        Debug.Log("ServerChecker> start process.");
        
        isSyncing = true;

        MonoSingleton<WorkingUi>.Instance.Show(showBlockSprite);

        if (onStartProcess != null)
        {
            onStartProcess();
        }

        GlobalPlayEvent.GameServerProcess(true, true);
    }

    void EndProcess(bool success)
    {
        Debug.Log("ServerChecker> end process.");

        isSyncing = false;
        
        MonoSingleton<WorkingUi>.Instance.Hide();

        if (onEndProcess != null)
        {
            onEndProcess(success);
        }

        GlobalPlayEvent.GameServerProcess(false, success);
    }

    void OnServerNumberReceived(bool recvResponse, bool succees, object recvData)
    {
        // A failed server-number request ends the whole sync with failure; no upload, list or
        // friend request is made.
        if (!succees)
        {
            EndProcess(false);
            return;
        }

        // A friend list that is still fresh and not empty is marked received without asking the
        // server again.
        if (!MonoSingleton<GameServer>.Instance.friends.NeedToUpdate() &&
            MonoSingleton<GameServer>.Instance.friends.friendCount > 0)
        {
            MonoSingleton<GameServer>.Instance.friends.SetReceived();
        }

		// Upload runs only when local data is ahead of the server's or both are new; both branches
		// reach RequestList, the upload path through its callback.
		if (MonoSingleton<GameServer>.Instance.gameServerDataChecker.NeedToSaveDataToServer())
        {
            SaveLocalInfos();
        }
        else
        {
			MonoSingleton<GameServer>.Instance.RequestList(OnRequestListReceived);
        }
    }

    void SaveLocalInfos()
    {
		// This local shadows the field and refers to the data checker's live list, which is what
		// SaveLocalInfo receives.
		List<int> updateLevelCodes = MonoSingleton<GameServer>.Instance.gameServerDataChecker.levelCodesToRefrsh;

        if (updateLevelCodes.Count > 0)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (int code in updateLevelCodes)
            {
                builder.AppendFormat("{0}, ", code);
            }
            Debug.Log(string.Format("Server> update level data count: {0}\n", updateLevelCodes.Count) + builder.ToString());
        }

        // The field gets a copy because RemoveLevelCodesToRefresh enumerates its argument while
        // removing from the live list; passing the live list would change a List during foreach
        // and throw.
        this.updateLevelCodes.Clear();
        this.updateLevelCodes.AddRange(updateLevelCodes);

		MonoSingleton<GameServer>.Instance.SaveLocalInfo(updateLevelCodes, OnSaveLocalInfos);
    }

    void OnSaveLocalInfos(bool recvResponse, bool success, object data)
    {
        // On failure the codes stay queued for the next sync; either way the chain goes on to
        // RequestList.
        if (success)
        {
			MonoSingleton<GameServer>.Instance.gameServerDataChecker.RemoveLevelCodesToRefresh(updateLevelCodes);
        }

        updateLevelCodes.Clear();

		MonoSingleton<GameServer>.Instance.RequestList(OnRequestListReceived);
    }

    void OnRequestListReceived(bool recvResponse, bool succees, object recvData)
    {
        SyncFailedRequest(succees);
    }

    void SyncFailedRequest(bool success)
    {
		// With failed requests present, each type leaves the queue and is resent once (SendRequest
		// queues it again while the server is disabled); the pass then goes on.
		if (MonoSingleton<GameServer>.Instance.gameServerDataChecker.failedRequest.Count > 0)
        {
			// Enumerates a copy because each entry is removed from the live dictionary inside the
			// loop and SendRequest may add it back.
			foreach(KeyValuePair<GameServerRequest.RequestType,  SaveData.GS.Requests> requestsData in new Dictionary<GameServerRequest.RequestType, SaveData.GS.Requests>(MonoSingleton<GameServer>.Instance.gameServerDataChecker.failedRequest))
            {
                List<GameServerRequest.Request> requests = new List<GameServerRequest.Request>();

				GameServerRequest.RequestType reqType = requestsData.Key;

				foreach(KeyValuePair<string, SaveData.GS.RequestInfo> idRequest in requestsData.Value.requests)
                {
					string requestId = idRequest.Key;
					List<string> senderIds = idRequest.Value.requests;

                    foreach(string senderId in senderIds)
                    {
                        // One Request per sender id, stamped with the current time; two request
                        // ids with three senders in total give three requests of this type.
                        GameServerRequest.Request gameRequest = new GameServerRequest.Request(senderId,
                                                                                              string.Empty,
                                                                                              reqType,
                                                                                              requestId,
                                                                                              1,
                                                                                              System.DateTime.Now);
                        requests.Add(gameRequest);
                    }
                }

				MonoSingleton<GameServer>.Instance.gameServerDataChecker.failedRequest.Remove(reqType);
				MonoSingleton<GameServer>.Instance.SendRequest(reqType, requests);
            }
        }

        // The resends are not awaited; only the list request's success is passed on.
        RequestFriendListOrEnd(success);
    }

    void RequestFriendListOrEnd(bool success)
    {
        // Unset or stale check numbers fetch the full list; otherwise fewer stored friends than
        // SNS installedCount, e.g. 4 against 6, runs FriendChecker, and only when neither applies
        // does the chain end here.
        if (MonoSingleton<GameServer>.Instance.friends.NeedToUpdate())
        {
			MonoSingleton<GameServer>.Instance.RequestFriendList(OnRecvFriendList);
        }
        else
        {
            if (MonoSingleton<GameServer>.Instance.friends.friendCount < MonoSingleton<SNS>.Instance.friendData.installedCount)
            {
                FriendChecker.Check(OnRecvFriendList);
            }
            else
            {
                EndProcess(success);
            }
        }
    }

    void OnRecvFriendList(bool recvResponse, bool success, object data)
    {
        EndProcess(success);
    }

    public void Test_RefreshData()
    {
        OnSNSInitializeDone();
    }
}
