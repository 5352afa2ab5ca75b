// Stand-in for the game service SDK's extension methods on Ugs.ConnectionResult (global namespace, as callers have no using).
using Ugs;

public static class UgsExtensions
{
	// the code within its band: 1007 -> 7
	public static int ErrorCode(this ConnectionResult pResult)
	{
		return (int)pResult % 1000;
	}

	// the result's name (only the connection-failed handler asks, and no connection fails here)
	public static string Details(this ConnectionResult pResult)
	{
		return pResult.ToString();
	}
}
