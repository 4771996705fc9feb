/*
 * Asset with two leaderboard ids; leaderBoardId returns and_leaderBoardId.
 */
using UnityEngine;

public class PlatformSNSSetting : ScriptableObject 
{
	public string 		ios_leaderBoardId;
	public string 		and_leaderBoardId;

	public string leaderBoardId { get { return and_leaderBoardId;} }
}
