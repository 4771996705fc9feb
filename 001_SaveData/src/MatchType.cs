/// <summary>
/// Column indexes of PlayerInfo._CheckCombo: the match count and the score of each block type.
/// </summary>
public enum MatchType {
	CNT = 0,
	SCORE = 1,
}
