/*
 * Shows a level's score ranking. With no social connection it shows the local player's name and
 * total score. With a connection it shows a friend or world ranking for the current level and game
 * mode, and the friend tab adds invite rows for friends who have not installed the app.
 * RefreshScores turns level, sublevel and mode into a level code. It either asks GameServer for
 * scores, locking the tabs until the server event reaches OnRecvScoreList, or reuses cached scores
 * by calling OnRecvScoreList directly. OnRecvScoreList fills pooled rows and maps each shown id to
 * its row in scoreSearch, so picture and request callbacks can update the right row. SetLevel must
 * run before the window shows, because RefreshScores reads levelInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindowUi_HighScore : WindowUi, WindowUi_LevelInfo.IGameModeChanged
{
    public GameObject localModeUi;
    public GameObject snsModeUi;

    public UILabel localPlayerNameUi;
    public UILabel localPlayerHighScoreUi;
    public UIButton snsConnectUi;
    public FriendScoreUi scoreUiPrefab;
    public UIScrollView scrollView;
    public UIGrid scoreGrid;
    public WaitingUi waitingUi;
    public UIToggle friendSelected;
    public UIToggle worldSelected;
	
    /// <summary>
    /// Row pool that only grows. Surplus rows are deactivated in RefreshScores and reused, and they
    /// are destroyed only in OnDestroy.
    /// </summary>
    List<FriendScoreUi> scoreUis = new List<FriendScoreUi>();
    /// <summary>
    /// Maps an id to the row showing it. It is replaced on each list fill, so callbacks reach only
    /// rows from the latest list.
    /// </summary>
    Dictionary<string, FriendScoreUi> scoreSearch = new Dictionary<string, FriendScoreUi>();

    Level.Info levelInfo = null;
    GameModeData.ModeType gameModeType = GameModeData.ModeType.Normal;

    /// <summary>
    /// Set when the mode changes while the window is inactive and connected. OnWindowPrevShow reads
    /// it and OnWindowPrevHide clears it.
    /// </summary>
    bool refreshOnShow = false;
    /// <summary>
    /// True while a server score request is outstanding. During that time further refreshes are
    /// dropped and the tab colliders stay disabled.
    /// </summary>
    bool isReceivingData = false;
    /// <summary>
    /// The last tab and level code that were requested. RefreshScores returns early when a call
    /// asks for the same pair again.
    /// </summary>
    bool lastShowFriendRanking = false;
    int lastShowLevelCode = 0;

    public void SetLevel(Level.Info lv)
    {
        levelInfo = lv;
    }

    /// <summary>
    /// Called through IGameModeChanged when the level window switches mode. It only matters while
    /// connected, and it waits until the next show if this window is inactive.
    /// </summary>
    public void OnSelectGameMode(GameModeData.ModeType _gameModeType)
    {
        gameModeType = _gameModeType;
        if(MonoSingleton<SNS>.Instance.connected == true)
        {
            if (NGUITools.GetActive(gameObject))
            {
                RefreshScores(friendSelected.value);
            }
            else
            {
                refreshOnShow = true;
            }
        }
    }

    /// <summary>
    /// Destroys every pooled row and clears both collections when the window object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        foreach (var s in scoreUis)
        {
            Destroy(s.gameObject);
        }
        scoreUis.Clear();
        if (null != scoreSearch)
            scoreSearch.Clear();
    }

    /// <summary>
    /// Switches between the local panel and the social panel. On connection it always resets to the
    /// world tab, so the call below loads the world ranking.
    /// </summary>
    void RefreshModeUi()
    {
        var isConnected = MonoSingleton<SNS>.Instance.connected;
        localModeUi.SetActive(!isConnected);
        snsModeUi.SetActive(isConnected);
        if (isConnected == true)
        {
            friendSelected.value = false;
            worldSelected.value = true;
            RefreshScores(friendSelected.value);
        }
        else
        {
            localPlayerNameUi.text = MonoSingleton<MyPlayerInfo>.Instance.playerName;
            localPlayerHighScoreUi.text = MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.totalScore.ToString();
        }
    }

    /// <summary>
    /// Sets the visible tab's data for the current level and mode. It returns early if that tab and
    /// code were already requested, or if a request is in flight. OnRecvScoreList re-checks the
    /// code when the reply arrives.
    /// </summary>
    void RefreshScores(bool friendRanking)
    {
        var levelCode = UserData.LevelPlayedData.GetLevelCode(levelInfo.levelNumber, levelInfo.subLevelNumber, (int)gameModeType);

        if (lastShowFriendRanking == friendRanking && lastShowLevelCode == levelCode)
        {
            return;
        }
        if (isReceivingData)
        {
            Debug.Log("ignore RefreshScores... is receiving.");
            return;
        }

        // The pair is recorded before the request goes out, so repeated clicks on the same tab are
        // ignored while waiting.
        lastShowFriendRanking = friendRanking;
        lastShowLevelCode = levelCode;

        // Hides every row and clears its picture, so rows from the previous list don't linger when
        // the new list is shorter.
        foreach (var ui in scoreUis)
        {
            ui.ResetPicture();
            ui.gameObject.SetActive(false);
        }

        // Chooses the cached friend list or world list. The cache decides whether this level code
        // must be fetched again.
        var scores = friendRanking ? MonoSingleton<GameServer>.Instance.levelScores.friendScores : MonoSingleton<GameServer>.Instance.levelScores.worldScores;
        if (scores.NeedToRefresh(levelCode))
        {
            // The waiting overlay times out after the server's configured maximum response time.
            waitingUi.Show(MonoSingleton<GameData>.Instance.gameServerSetting.maxResponseTime_Sec);
            MonoSingleton<GameServer>.Instance.RequestLevelScore(levelCode, friendRanking);
            isReceivingData = true;
            SetEnableTabSelection(false);
        }
        else
        {
            // On a cache hit, the chosen list is marked as the last set, because OnRecvScoreList
            // reads lastSetScores and not its arguments.
            MonoSingleton<GameServer>.Instance.levelScores.SetLastSet(friendRanking);
            OnRecvScoreList(true, true, null);
        }
    }

    /// <summary>
    /// Builds the rows from GameServer's last set scores. Its parameters are not read, so cache
    /// hits and server replies take the same path.
    /// </summary>
    void OnRecvScoreList(bool webRecvResponse, bool succees, object recvData)
    {
        isReceivingData = false;
        SetEnableTabSelection(true);

        // A mode chosen while the request was in flight was dropped by RefreshScores, so it is
        // asked for now.
        if (lastShowLevelCode != UserData.LevelPlayedData.GetLevelCode(levelInfo.levelNumber, levelInfo.subLevelNumber, (int)gameModeType))
        {
            RefreshScores(lastShowFriendRanking);
            return;
        }

        // A fresh map is used per fill, so ids from the previous list no longer receive picture or
        // request updates.
        scoreSearch = new Dictionary<string, FriendScoreUi>();

        List<SaveData.GS.ScoreInfo> lastSetScore = MonoSingleton<GameServer>.Instance.levelScores.lastSetScores.GetScore(lastShowLevelCode);
        if (null == lastSetScore)
        {
            Debug.LogWarning(string.Format("fail to get level score.. {0}", lastShowLevelCode));
            return;
        }

        // The list is copied, so inserting the player's own entry leaves the cached list's length
        // and order unchanged.
        List<SaveData.GS.ScoreInfo> scoreInfos = new List<SaveData.GS.ScoreInfo>(lastSetScore);
        CheckMyScoreInfoRanking(ref scoreInfos);

        // The world tab shows every entry. The friend tab caps ranked rows at
        // levelScoreRankUiCount and fills up to levelScoreMaxUiCount with invites. Example: 12
        // scores, cap 10 and max 15 give 10 ranked rows and 5 invite slots.
        int rankCount = scoreInfos.Count;
        int inviteCount = 0;
        // friend ranking
        if (!worldSelected.value)
        {
            rankCount = Mathf.Min(scoreInfos.Count, MonoSingleton<GameData>.Instance.gameSetting.levelScoreRankUiCount);
            inviteCount = MonoSingleton<GameData>.Instance.gameSetting.levelScoreMaxUiCount - rankCount;
        }

        var notInstalledFriendInfos = MonoSingleton<SNS>.Instance.friendData.GetNotInstalledFriendInfo(inviteCount);
        // inviteCount shoud be maximum notInstalledFriendInfos.Count
        inviteCount = Mathf.Min(inviteCount, notInstalledFriendInfos.Count);
        
        // Only rows beyond the current pool are created. Example: a pool of 8 and a need of 13
        // creates 5, and a negative count creates none.
        var createUiCount = (rankCount + inviteCount) - scoreUis.Count;

        for (int i = 0; i < createUiCount; ++i)
        {
            // Each new row gets the click handler and drags the shared scroll view.
            var go = UtilFunctions.CreatePrefab(scoreUiPrefab.gameObject, scoreGrid.transform);
            FriendScoreUi ui = go.GetComponent<FriendScoreUi>();
            ui.onClickUi += OnClickFriendUi;
            UIDragScrollView drag = go.GetComponent<UIDragScrollView>();
            drag.scrollView = scrollView;

            scoreUis.Add(ui);
        }

        // ranking
        for (int i = 0; i < rankCount; ++i)
        {
            var scoreUi = scoreUis[i];
            var scoreInfo = scoreInfos[i];

            SetRankUi(scoreUi, scoreInfo);
        }

        // not installed
        for (int i = 0; i < inviteCount; ++i)
        {
            var scoreUi = scoreUis[rankCount + i];
            // When app requests can't be sent, invite rows stay hidden.
            if (MonoSingleton<SNS>.Instance.IsEnableToSendAppRequest() == true)
            {
                var fInfo = notInstalledFriendInfos[i];
                SetInviteUi(scoreUi, fInfo);
            }
            else
            {
                scoreUi.gameObject.SetActive(false);
            }
        }

        StartCoroutine(ResetScrollPosition());

        waitingUi.Hide();
    }

    /// <summary>
    /// Repositions the grid, toggles the scroll view off and on, and waits one frame before
    /// ResetPosition, so the reset happens a frame after the new layout.
    /// </summary>
    IEnumerator ResetScrollPosition()
    {
        scoreGrid.Reposition();
        scrollView.gameObject.SetActive(false);
        scrollView.gameObject.SetActive(true);
        yield return null;
        scrollView.ResetPosition();
    }

    /// <summary>
    /// If the player has a local best score here and their id is not in the list, inserts them
    /// before the first lower score and then renumbers ranks. If every listed score is at least the
    /// player's best, nothing is inserted.
    /// </summary>
    void CheckMyScoreInfoRanking(ref List<SaveData.GS.ScoreInfo> scoreInfos)
    {
        var myPlayInfo = MonoSingleton<MyPlayerInfo>.Instance.gamePlayInfo.FindLevelPlayInfo(levelInfo.levelNumber, levelInfo.subLevelNumber, gameModeType);
        if (null != myPlayInfo)
        {
            var highScore = myPlayInfo.bestScore;

            // find my rank from scoreInfos
            int highRankIndex = -1;
            for (int i = 0; i < scoreInfos.Count; ++i)
            {
                if (scoreInfos[i].id == MonoSingleton<MyPlayerInfo>.Instance.id)
                {
                    // The player is already listed, so any insertion point found earlier is
                    // cancelled.
                    highRankIndex = -1;
                    break;
                }
                // Only the first entry scoring below the player's best is kept as the insertion
                // point.
                if (highRankIndex < 0 && scoreInfos[i].score < highScore)
                    highRankIndex = i;
            }

            if (highRankIndex >= 0)
            {
                var myScoreInfo = new SaveData.GS.ScoreInfo(MonoSingleton<MyPlayerInfo>.Instance.id, myPlayInfo.bestScore);
                myScoreInfo.SetName(MonoSingleton<MyPlayerInfo>.Instance.playerName);
                myScoreInfo.SetRank(scoreInfos[highRankIndex].rank);
                scoreInfos.Insert(highRankIndex, myScoreInfo);

                // Renumbers ranks with ties sharing a rank and the next rank skipping past them.
                // Example: scores 900, 800, 800, 700 give ranks 1, 2, 2, 4, because the second 800
                // bumps _invalidRankCount to 1 and 700 adds 1+1.
                int _rank = 1;
                int _highScore = -1;
                int _invalidRankCount = 0;
                foreach (var info in scoreInfos)
                {
                    if (info.score > _highScore)
                    {
                        info.SetRank(_rank);
                        _highScore = info.score;
                    }
                    else if (info.score == _highScore)
                    {
                        info.SetRank(_rank);
                        _invalidRankCount++;
                    }
                    else
                    {
                        _rank += (1 + _invalidRankCount);
                        _invalidRankCount = 0;
                        info.SetRank(_rank);
                        _highScore = info.score;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A heart is offered only when app requests are allowed, the id is not the player's own, and
    /// the id is an installed friend.
    /// </summary>
    bool CanShowHeart(string id)
    {
        return MonoSingleton<SNS>.Instance.IsEnableToSendAppRequest() &&
            id != MonoSingleton<MyPlayerInfo>.Instance.id &&
            MonoSingleton<SNS>.Instance.friendData.IsInstalledFriend(id);
    }

    /// <summary>
    /// Used on the friend tab, where names come from the local profile or the server's friend list
    /// rather than from the score entry.
    /// </summary>
    string GetNameById(string id)
    {
        if (MonoSingleton<MyPlayerInfo>.Instance.id == id)
            return MonoSingleton<MyPlayerInfo>.Instance.playerName;
        return MonoSingleton<GameServer>.Instance.friends.GetName(id);
    }

    /// <summary>
    /// Fills a ranked row. The world tab uses the name carried in the score entry. SetHeart gets
    /// whether to show a heart and whether a heart request is currently allowed for that id.
    /// </summary>
    void SetRankUi(FriendScoreUi scoreUi, SaveData.GS.ScoreInfo scoreInfo)
    {
        scoreUi.gameObject.SetActive(true);
        if (worldSelected.value == true)
        {
            scoreUi.SetInfo(scoreInfo.name, scoreInfo.score, scoreInfo.rank);
        }
        else
        {
            scoreUi.SetInfo(GetNameById(scoreInfo.id), scoreInfo.score, scoreInfo.rank);
        }
        scoreUi.SetId(scoreInfo.id);
        scoreUi.SetHeart(CanShowHeart(scoreInfo.id),
                    MonoSingleton<SNS>.Instance.friendData.CanSendReqeust(scoreInfo.id, SaveData.SNS.RequestTimeInfo.RequestType.HeartSend)
        );

        // A cached picture is used at once. Otherwise the picture is requested, and OnRecvPicture
        // sets it through scoreSearch when it arrives.
        var pic = MonoSingleton<SNS>.Instance.FindPicture(scoreInfo.id);
        if (null != pic)
        {
            scoreUi.SetPicture(pic);
        }
        else
        {
            scoreUi.ResetPicture();
            MonoSingleton<SNS>.Instance.RequestPicture(scoreInfo.id);
        }

        scoreSearch.Add(scoreInfo.id, scoreUi);
    }

    /// <summary>
    /// Fills an invite row with the friend's name and picture.
    /// </summary>
    void SetInviteUi(FriendScoreUi scoreUi, SaveData.SNS.NotInstalledFriendInfo fInfo)
    {
        scoreUi.SetId(fInfo.id);
        scoreUi.SetInfoToInvite(fInfo.name);
        scoreUi.gameObject.SetActive(true);

        // picture
        var pic = MonoSingleton<SNS>.Instance.FindPicture(fInfo.id);
        if (null != pic)
        {
            scoreUi.SetPicture(pic);
        }
        else
        {
            MonoSingleton<SNS>.Instance.RequestPicture(fInfo.id);
        }

        // Any existing mapping is removed first, because Dictionary.Add throws on a duplicate key.
        if(scoreSearch.ContainsKey(fInfo.id))
        {
            scoreSearch.Remove(fInfo.id);
        }
        scoreSearch.Add(fInfo.id, scoreUi);
    }

    /// <summary>
    /// Ignores pictures for ids that are not in the current list.
    /// </summary>
    void OnRecvPicture(string id, Texture picture)
    {
        if (scoreSearch.ContainsKey(id) == false)
        {
            return;
        }
        
        var ui = scoreSearch[id];
        ui.SetPicture(picture);
    }

    /// <summary>
    /// Row click handler. Empty ids and the player's own row are ignored. Invite rows send an app
    /// request, and other rows send a heart only when allowed. The result comes back through
    /// OnSendAppRequest.
    /// </summary>
    void OnClickFriendUi(FriendScoreUi ui)
    {
        if (string.IsNullOrEmpty(ui.refId))
        {
            Debug.Log("no id");
            return;
        }

        if (ui.refId == MonoSingleton<MyPlayerInfo>.Instance.id)
        {
            Debug.Log("ignore me.");
            return;
        }

        if (ui.isInviteMode == true)
        {
            Debug.Log("invite: " + ui.refId);
            MonoSingleton<SNS>.Instance.AppRequest(new string[] { ui.refId });
            waitingUi.Show(3f);
        }
        else if(ui.canSendHeart == true)
        {
            MonoSingleton<SNS>.Instance.SendHeart(new string[] { ui.refId });
            waitingUi.Show(3f);
        }
    }

    void OnSendAppRequest(SNS.RequestType requestType, List<SNS.AppRequestInfo> requests)
    {
        RefreshDone(requests, requestType == SNS.RequestType.SendHeart);
    }

    /// <summary>
    /// Hides the overlay and updates each targeted row still on screen. A sent heart leaves the
    /// heart shown but unsendable, and an invite hides the invite message. Only hearts show the
    /// popup.
    /// </summary>
    void RefreshDone(List<SNS.AppRequestInfo> requests, bool heartSent)
    {
        waitingUi.Hide();

        if (requests != null && requests.Count > 0)
        {
            foreach (var info in requests)
            {
                string friendId = info.friendId;
                if (scoreSearch.ContainsKey(friendId))
                {
                    FriendScoreUi ui = scoreSearch[friendId];
                    if (heartSent)
                        ui.SetHeart(true, false);
                    else
                        ui.HideInviteMessage();
                }
            }

            if(heartSent == true)
                MonoSingleton<InformMessage>.Instance.Show(
                    MonoSingleton<StringTable>.Instance.Get("popup_sns_send_life"), 3f);
        }
    }

    protected override void OnWindowInit()
    {
    }

    /// <summary>
    /// Handlers are attached on every show and detached in OnWindowPrevHide, so replies arriving
    /// while hidden are not handled. While connected, RefreshModeUi has already refreshed the same
    /// tab, so the deferred refresh usually stops at the unchanged check or the in-flight check.
    /// </summary>
    protected override void OnWindowPrevShow()
    {
        MonoSingleton<SNS>.Instance.onRecvPicture += OnRecvPicture;
        MonoSingleton<SNS>.Instance.onSendAppRequest += OnSendAppRequest;
        MonoSingleton<GameServer>.Instance.onLevelScoreOfFriendReveived += OnRecvScoreList;

        RefreshModeUi();
        
        if (refreshOnShow == true)
        {
            RefreshScores(friendSelected.value);
        }
    }

    protected override void OnWindowShow()
    {
    }

    /// <summary>
    /// Clears the request state and re-enables the tabs, because any outstanding reply will no
    /// longer reach OnRecvScoreList.
    /// </summary>
    protected override void OnWindowPrevHide()
    {
        MonoSingleton<SNS>.Instance.onRecvPicture -= OnRecvPicture;
        MonoSingleton<SNS>.Instance.onSendAppRequest -= OnSendAppRequest;
        MonoSingleton<GameServer>.Instance.onLevelScoreOfFriendReveived -= OnRecvScoreList;

        waitingUi.Hide();

        refreshOnShow = false;
        isReceivingData = false;
        SetEnableTabSelection(true);

        // Clearing the code means the next RefreshScores compares against 0 rather than the last
        // level shown.
        lastShowLevelCode = 0;
    }

    protected override void OnWindowHide()
    {
    }

    protected override void OnAlphaChanged(float alpha)
    {
    }

#region Event Listener
    /// <summary>
    /// Opens the login window. It logs a warning when WindowList returns no window.
    /// </summary>
    void OnSNSConnectClicked()
    {
        var faceBookLoginWindow = MonoSingleton<WindowList>.Instance.Show(new string[] { "RequestFacebookLogin" }, false);
        if (null == faceBookLoginWindow || faceBookLoginWindow.Length == 0)
        {
            Debug.LogWarning("fail to show RequestFacebookLogin...");
            return;
        }
        var loginUi = faceBookLoginWindow[0] as WindowUi_RequestFacebookLogin;
        loginUi.SetCancelBallback(null, null);
    }

    void OnWorldSelected()
    {
        RefreshScores(false);
    }

    void OnFriendSelected()
    {
        RefreshScores(true);
    }

    /// <summary>
    /// Disabling both tab colliders blocks tab switching while a request is in flight.
    /// </summary>
    void SetEnableTabSelection(bool enable)
    {
        friendSelected.GetComponent<BoxCollider>().enabled = enable;
        worldSelected.GetComponent<BoxCollider>().enabled = enable;
    }
    #endregion
}
