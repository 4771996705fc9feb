/*
 * Maps a request to the atlas, sprite, title and description that its popup shows, with the text
 * looked up from StringTable. Heart gifts and level unlocks put the sender's name into the
 * description, while the three daily rewards share one title and text and differ only by sprite.
 */
using UnityEngine;

public class RequestConst
{
	public static void GetUiInfo(GameServerRequest.Request request, out string atlasName, out string spriteName, out string title, out string desc)
	{
		switch (request.requestType)
		{
		case GameServerRequest.RequestType.SendHeart:
			{
				atlasName = "PopupUi";
				spriteName = "highScore_heart";

				title = MonoSingleton<StringTable>.Instance.Get("popup_message_title_type_gift");
				// The looked-up text is used as a format string, with the sender's name as its
				// first argument.
				desc = string.Format(MonoSingleton<StringTable>.Instance.Get("popup_message_content_type_life"), request.senderName);
			}

			break;

		case GameServerRequest.RequestType.UnblockLevelLimitTime:
			{
				atlasName = "PopupUi";
				spriteName = "icon_unlock_unlockNow";

				title = MonoSingleton<StringTable>.Instance.Get("popup_message_title_type_unlock_level");
				desc = string.Format(MonoSingleton<StringTable>.Instance.Get("popup_message_content_type_unlock_level"), request.senderName);
			}

			break;
		case GameServerRequest.RequestType.DailyReward_Gold:
			{
				// Daily rewards use the WorldMap atlas, while gifts and unlocks use PopupUi.
				atlasName = "WorldMap";
				spriteName = "item_gold_01";

				title = MonoSingleton<StringTable>.Instance.Get("popup_message_title_type_dailyreward");
				desc = MonoSingleton<StringTable>.Instance.Get("popup_message_content_type_dailyreward");
			}

			break;
		case GameServerRequest.RequestType.DailyReward_Diamond:
			{
				atlasName = "WorldMap";
				spriteName = "item_diamond_01";

				title = MonoSingleton<StringTable>.Instance.Get("popup_message_title_type_dailyreward");
				desc = MonoSingleton<StringTable>.Instance.Get("popup_message_content_type_dailyreward");
			}

			break;
		case GameServerRequest.RequestType.DailyReward_Heart:
			{
				atlasName = "WorldMap";
				spriteName = "item_heart_01";

				title = MonoSingleton<StringTable>.Instance.Get("popup_message_title_type_dailyreward");
				desc = MonoSingleton<StringTable>.Instance.Get("popup_message_content_type_dailyreward");
			}

			break;
		// Unknown types log and return empty strings, since every out parameter must be assigned
		// before returning.
		default:
			Debug.Log( string.Format("invalid request type: {0}", request.requestType));
			atlasName = string.Empty;
			spriteName = string.Empty;
			title = string.Empty;
			desc = string.Empty;
			break;
		}


	}

}
