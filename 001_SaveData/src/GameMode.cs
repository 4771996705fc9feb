/*
 * Looks up the game mode of the level last played through GameData and shows that mode's sprite;
 * the sprites of the other modes keep whatever active state they already had.
 */
using UnityEngine;

public class GameMode : MonoBehaviour 
{
    public UISprite Nomal;
    public UISprite NightMare;
    public UISprite HardCore;

    void Start()
    {
        GameModeData.GameModeInfo info =  GameData.Instance.gameModeData.FindGameMode(MyPlayerInfo.Instance.lastPlayedLevelGameMode);

        switch (info.mode)
        {
            case GameModeData.ModeType.Normal:
                Nomal.gameObject.SetActive(true);
                break;
            case GameModeData.ModeType.Nightmare:
                NightMare.gameObject.SetActive(true);
                break;
            case GameModeData.ModeType.Hardcore:
                HardCore.gameObject.SetActive(true);
                break;
        }

    }

}
