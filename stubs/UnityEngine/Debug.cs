// Stand-in for Unity's Debug: every line goes to Host.sLogHandler.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object pMessage) { Write(pMessage); }
		public static void LogError(object pMessage) { Write(pMessage); }

		// an error line with the exception, as Unity reports a script's exception
		public static void LogException(Exception pException)
		{
			Write(pException.GetType().Name + ": " + pException.Message + "\n" + pException.StackTrace);
		}

		static void Write(object pMessage)
		{
			Host.sLogHandler(pMessage == null ? "Null" : pMessage.ToString());
		}
	}
}
