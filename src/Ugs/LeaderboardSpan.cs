/*
 * Leaderboard time span: Daily 0, Weekly 1, AllTime 2.
 */
namespace Ugs
{
	public enum LeaderboardSpan
	{
		Daily	= 0,
		Weekly	= 1,
		AllTime	= 2,
	}
}
