// Stand-in for the game service SDK's connection (Ugs.Client, Ugs.Config): a local player signs in on a later frame.
using System;

namespace Ugs
{
	public static class Client
	{
		static bool sIsConnected;

		public static ConnectionResult ConnectionResult { get; private set; }
		public static bool IsConnected { get { return sIsConnected; } }

		public static event Action OnConnected;
		public static event Action OnConnectionFailed;
		public static event Action OnDisconnected;

		public static void SignIn()
		{
			ServiceRunner.Later(delegate
			{
				sIsConnected = true;
				ConnectionResult = ConnectionResult.SUCCESS;
				if (OnConnected != null) OnConnected();
			});
		}

		public static void SignOut()
		{
			ServiceRunner.Later(delegate
			{
				sIsConnected = false;
				if (OnDisconnected != null) OnDisconnected();
			});
		}

		internal static void Reset()
		{
			sIsConnected = false;
			ConnectionResult = ConnectionResult.SUCCESS;
			OnConnected = null;
			OnConnectionFailed = null;
			OnDisconnected = null;
		}
	}

	// which of the service's clients connect (only set here)
	public static class Config
	{
		public static bool GamesEnabled = true;
		public static bool AppStateEnabled = true;
	}
}
