/*
 * Acts as a static event hub: gameplay code calls the raising methods, and listeners add handlers
 * to the matching public static delegate fields. Each raising method checks its delegate for null
 * before invoking it, because invoking a delegate with no subscribers would throw, and most of
 * them log the event first. Handlers run synchronously in the order they were added, and an
 * exception in one stops the rest of that list. The fields are static, so a subscription lasts
 * until the subscriber removes it.
 */
using UnityEngine;

public class GlobalPlayEvent
{
    public delegate void OnEnterWorld();
    /// <summary>
    /// Plain assignment to any of these fields replaces every existing handler, so listeners add
    /// and remove themselves with += and -=.
    /// </summary>
    public static OnEnterWorld onEnterWorld;

    public delegate void OnFirstLevelStart();
    public static OnFirstLevelStart onFirstLevelStart;

    public delegate void OnSkillUpgrade(PlayerSkillUpgradeInfo.SkillType skillType, int grade);
    public static OnSkillUpgrade onSkillUpgrade;

    public delegate void OnNewChapterOpen(int chapterNumber);
    public static OnNewChapterOpen onNewChapterOpen;

    public delegate void OnLevelClearWithFullHp();
    public static OnLevelClearWithFullHp onLevelClearWithFullHp;

    /// <summary>
    /// Receives the level and sub-level as separate ints, which LevelCleared unpacks from a
    /// Level.Info.
    /// </summary>
    public delegate void OnLevelCleared(int levelNumber, int subLevelNumber, GameModeData.ModeType gameModeType, bool isNewlevel, bool succeed, int totalPuzzleMatchCount, int totalMonsterKillCount);
    public static OnLevelCleared onLevelCleared;

    public delegate void OnItemBuy(ShopItemData.ItemType itemType);
    public static OnItemBuy onItemBuy;

    public delegate void OnGameServerProcess(bool start, bool success);
    public static OnGameServerProcess onGameServerProcess;

    static public void EnterWorld()
    {
        if (onEnterWorld != null)
        {
            onEnterWorld();
        }
    }

    static public void FirstLevelStarted()
    {
        Debug.Log("GlobalPlayEvent> FirstLevelStarted");

        if (onFirstLevelStart != null)
        {
            onFirstLevelStart();
        }
    }

    static public void SkillUpgrade(PlayerSkillUpgradeInfo.SkillType skillType, int grade)
    {
        Debug.Log(string.Format("GlobalPlayEvent> {0}:{1}", skillType.ToString(), grade));

        if (onSkillUpgrade != null)
        {
            onSkillUpgrade(skillType, grade);
        }
    }

    static public void NewChapterOpend(int chapterNumber)
    {
        Debug.Log(string.Format("GlobalPlayEvent> NewChapterOpend: {0}", chapterNumber));

        if (onNewChapterOpen != null)
        {
            onNewChapterOpen(chapterNumber);
        }
    }

    static public void LevelClearWithFullHp()
    {
        Debug.Log("GlobalPlayEvent> LevelClearWithFullHp");

        if (onLevelClearWithFullHp != null)
        {
            onLevelClearWithFullHp();
        }
    }

    /// <summary>
    /// Logs only the level, sub-level, mode and two flags; the puzzle match and monster kill counts
    /// are passed to listeners but not logged.
    /// </summary>
    static public void LevelCleared(Level.Info levelInfo, GameModeData.ModeType gameModeType, bool isNewlevel, bool succeed, int totalPuzzleMatchCount, int totalMonsterKillCount)
    {
        Debug.Log(string.Format("LevelCleared> {0}:{1}:{2}, isNewLevel: {3}, succeed: {4}", levelInfo.levelNumber, levelInfo.subLevelNumber, gameModeType.ToString(), isNewlevel, succeed));

        if (onLevelCleared != null)
        {
            onLevelCleared(levelInfo.levelNumber, levelInfo.subLevelNumber, gameModeType, isNewlevel, succeed, totalPuzzleMatchCount, totalMonsterKillCount);
        }
    }

    static public void ItemBuy(ShopItemData.ItemType itemType)
    {
        if (onItemBuy != null)
        {
            onItemBuy(itemType);
        }
    }

    /// <summary>
    /// Forwards both flags unchanged and without logging, as EnterWorld and ItemBuy do.
    /// </summary>
    static public void GameServerProcess(bool start, bool success)
    {
        if (onGameServerProcess != null)
        {
            onGameServerProcess(start, success);
        }
    }
}
