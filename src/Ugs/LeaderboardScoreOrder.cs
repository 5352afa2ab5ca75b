/*
 * Score ranking direction: SmallerIsBetter is 0, LargerIsBetter is 1.
 */
namespace Ugs
{
	public enum LeaderboardScoreOrder
	{
		SmallerIsBetter	= 0,
		LargerIsBetter	= 1,
	}
}
