/*
 * Editable asset with game server and receipt check endpoints, feature switches, a protocol number
 * and refresh intervals. Two getters choose between the test and live endpoints.
 */
using UnityEngine;

public class GameServerSetting : ScriptableObject {
	public string realReceiptCheckUrl = "http://puzzlebreaker.example/puzzlebreaker.php";
	/// <summary>
	/// Returns the test receipt address when test_gameServer is true, otherwise the live one.
	/// serverUrl below switches on the same flag.
	/// </summary>
	public string receiptCheckUrl { 
		get{
			return test_gameServer == true ? test_receiptCheck_url : realReceiptCheckUrl; 
		}
	}
	
	public bool enableReceiptCheck;
	public bool enableGameServer;
	public int protocolVersion;
	
	public string gameServerUrl = "http://puzzlebreaker.example/puzzlebreaker.php";
	public string serverUrl { 
		get {
			return test_gameServer == true ? test_gameServer_url : gameServerUrl;
		}
	}
	
	/// <summary>
	/// The unit of each interval is given by its name suffix and trailing comment: seconds, days or
	/// hours.
	/// </summary>
	public float maxResponseTime_Sec = 20.0f; // sec
	public float freindListRefreshTime_Day = 1.0f; // day
	public float freindLevelRankinRefreshTime_Day = 1.0f; // day
	public float worldLevelRankinRefreshTime_Day = 1.0f; // day
	public float giveHeartRefreshTime_Hour = 24.0f; // hour
	public float requestRefreshTime_Hour = 1.0f; // hour
	public float requestExpireTime_Day = 3.0f; // day
	
	public bool test_gameServer;
	public string test_gameServer_url = "http://testserver.example/puzzlebreaker.php";
	public string test_receiptCheck_url = "http://testserver.example/puzzlebreaker.php";
	public string test_gameServer_id_OnEditor = "test1234";
	
}
