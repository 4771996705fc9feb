/*
 * Editable asset holding three link strings used for feed posts, a feed picture and a like action.
 */
using UnityEngine;

public class FacebookSetting : ScriptableObject {

	public string feed_Link = "https://www.facebook.com/samplepuzzlestudio";
	public string feed_PictureLink = "https://media.example/feed_picture.png";
	public string like_Link = "https://www.facebook.com/samplepuzzlestudio#";
}
