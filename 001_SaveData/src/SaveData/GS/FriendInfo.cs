/*
 * Plain data record of one friend's id, name, cleared level and total score.
 */
namespace SaveData.GS
{
	public class FriendInfo
	{
		public int clearedLevel;
		public string id = string.Empty;
		public string name = string.Empty;
		public int totalScore;

	}
}
