/*
 * Leaderboard collection choice: Public is 0, Social is 1.
 */
namespace Ugs
{
	public enum LeaderboardCollection
	{
		Public	= 0,
		Social 	= 1,
	}
}
