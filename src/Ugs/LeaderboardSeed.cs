/*
 * Leaderboard starting point: Top is 0, PlayerCentered is 1.
 */
namespace Ugs
{
	public enum LeaderboardSeed
	{
		Top				= 0,
		PlayerCentered	= 1,
	}
}
