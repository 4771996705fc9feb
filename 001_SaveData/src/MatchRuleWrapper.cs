/*
 * Exposes the static MatchRule.Match.BlockDestroyCheck and BlockDestroyCheck1 through instance
 * methods, passing arguments and results through unchanged.
 */
using UnityEngine;

/// <summary>
/// MatchRule용 unit test 하기위해 만듦
/// </summary>
public class MatchRuleWrapper
{
	public MatchRule.Match.sBlockMatch2 BlockDestroyCheck(MatchRule.Match.sBlockMatch2 tmp_s, int[,] db, string[,] tl, int[,] sc)
	{
		return MatchRule.Match.BlockDestroyCheck( tmp_s, db, tl, sc);
		
	}
	/// <summary>
	/// This variant takes no sc array.
	/// </summary>
	public MatchRule.Match.sBlockMatch2 BlockDestroyCheck1(MatchRule.Match.sBlockMatch2 tmp_s, int[,] db, string[,] tl)
	{
		return MatchRule.Match.BlockDestroyCheck1( tmp_s, db, tl);
	}
}
