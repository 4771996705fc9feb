/// <summary>
/// Holds separate friend and world level-score sets, each loaded by Init from its own file with a
/// refresh interval converted from days to seconds, and cleared or saved together. SetLastSet picks
/// which set lastSetScores returns.
/// </summary>
public class GameServerLevelScore
{	
    public LevelScoreInfos friendScores { get; private set; }
    public LevelScoreInfos worldScores { get; private set; }
    /// <summary>
    /// The flag starts false, so before SetLastSet this returns the world scores.
    /// </summary>
    public LevelScoreInfos lastSetScores { get { return isLastSetFriend ? friendScores : worldScores; } }

    public bool isLastSetFriend { get; private set; }

    public GameServerLevelScore()
    {
    }

    /// <summary>
    /// Must run before Clear or Save, since both sets stay null until it does; 1 day becomes 86400
    /// seconds.
    /// </summary>
    public void Init()
    {
        friendScores = new LevelScoreInfos();
        friendScores.Init(SaveData.SaveDataFileList.FilePath(SaveData.SaveDataFileList.FileType.FriendLevelScore), MonoSingleton<GameData>.Instance.gameServerSetting.freindLevelRankinRefreshTime_Day * 24f * 60f * 60f, "freind");

        worldScores = new LevelScoreInfos();
        worldScores.Init(SaveData.SaveDataFileList.FilePath(SaveData.SaveDataFileList.FileType.WorldPlayerLevelScore), MonoSingleton<GameData>.Instance.gameServerSetting.worldLevelRankinRefreshTime_Day * 24f * 60f * 60f, "world");
    }

    public void Clear()
    {
        friendScores.Clear();
        worldScores.Clear();
        
        Save();
    }

    public void Save()
    {
        friendScores.Save(SaveData.SaveDataFileList.FilePath(SaveData.SaveDataFileList.FileType.FriendLevelScore), "freind");
        worldScores.Save(SaveData.SaveDataFileList.FilePath(SaveData.SaveDataFileList.FileType.WorldPlayerLevelScore), "world");
    }

    public void SetLastSet(bool friendInfo)
    {
        isLastSetFriend = friendInfo;
    }
}
