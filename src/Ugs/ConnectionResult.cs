/*
 * Connection outcomes: SUCCESS is 0, and failures are grouped by number, first 1000 to 1011, then
 * 1098 to 1099, then GPG-prefixed codes from 2000 to 2004. Values are explicit, so inserting a
 * member does not renumber the others.
 */
namespace Ugs
{
	public enum ConnectionResult
	{
		SUCCESS						= 0,
		UNKNOWN						= 1000,
		SERVICE_MISSING				= 1001,
		SERVICE_VERSION_UPDATE_REQUIRED	= 1002,
		SERVICE_DISABLED			= 1003,
		SIGN_IN_REQUIRED			= 1004,
		INVALID_ACCOUNT				= 1005,
		RESOLUTION_REQUIRED			= 1006,
		NETWORK_ERROR				= 1007,
		INTERNAL_ERROR				= 1008,
		SERVICE_INVALID				= 1009,
		DEVELOPER_ERROR				= 1010,
		LICENSE_CHECK_FAILED		= 1011,
		
		CONNECTION_RESOLVER_INCONSISTENCY = 1098,
		CONNECTION_CALL_FAILED	  	= 1099,
		
		GPGUnknown				   	= 2000,
		GPGInvalidAuthenticationError=2001,
		GPGNetworkUnavailableError	= 2002,
		GPGServiceMethodFailedError	= 2003,
		GPGRevisionStaleError		= 2004,
	}
}
