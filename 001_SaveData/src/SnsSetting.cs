/*
 * Values stored in an asset for feeds, friend requests, and image count and size.
 */
using UnityEngine;

public class SnsSetting : ScriptableObject 
{
	public float feedIgnoreTime_Day = 1f;
	public int friendRequestCount = 200;
	public int imageRefreshTime_feedIgnoreTime_Day = 7;
	public int maxImageCount = 100;
	public int imageSize = 256;
}
