// Stand-in for the game service SDK's extension methods on Ugs.ConnectionResult (global namespace, as callers have no using).
using Ugs;

public static class UgsExtensions
{
	// the code within its band: 1007 -> 7
	public static int ErrorCode(this ConnectionResult pResult)
	{
		return (int)pResult % 1000;
	}

	public static string Details(this ConnectionResult pResult)
	{
		switch (pResult)
		{
			case ConnectionResult.SUCCESS: return "The connection was successful.";
			case ConnectionResult.SERVICE_MISSING: return "The game services are missing on this device.";
			case ConnectionResult.SERVICE_VERSION_UPDATE_REQUIRED: return "The installed game services are out of date.";
			case ConnectionResult.SERVICE_DISABLED: return "The game services are disabled on this device.";
			case ConnectionResult.SIGN_IN_REQUIRED: return "The player is not signed in.";
			case ConnectionResult.INVALID_ACCOUNT: return "The account name is invalid.";
			case ConnectionResult.RESOLUTION_REQUIRED: return "Completing the connection needs a resolution.";
			case ConnectionResult.NETWORK_ERROR: return "A network error occurred.";
			case ConnectionResult.INTERNAL_ERROR: return "An internal error occurred.";
			case ConnectionResult.SERVICE_INVALID: return "The installed game services are not genuine.";
			case ConnectionResult.DEVELOPER_ERROR: return "The application is misconfigured.";
			case ConnectionResult.LICENSE_CHECK_FAILED: return "The application is not licensed to the player.";
			case ConnectionResult.CONNECTION_RESOLVER_INCONSISTENCY: return "The connection resolver is in an inconsistent state.";
			case ConnectionResult.CONNECTION_CALL_FAILED: return "The connection call failed (no game services here).";
			case ConnectionResult.GPGInvalidAuthenticationError: return "Authentication failed.";
			case ConnectionResult.GPGNetworkUnavailableError: return "The network is unavailable.";
			case ConnectionResult.GPGServiceMethodFailedError: return "A service method failed.";
			case ConnectionResult.GPGRevisionStaleError: return "The application revision is stale.";
			default: return "An unknown error occurred.";
		}
	}
}
