/*
 * Mirrors the GS friend record field for field, as a distinct type.
 */
namespace SaveData.SNS
{
	public class FriendInfo
	{
		public int clearedLevel;
		public string id = string.Empty;
		public string name = string.Empty;
		public int totalScore;

	}
}
