// Stand-in for Unity's script message dispatch: methods found by name, private and inherited, most-derived only.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags cFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> sCache = new Dictionary<(Type, string, int), MethodInfo>();

		// the most-derived method of that name with at most one parameter, pArgCount parameters preferred
		internal static MethodInfo Find(Type pType, string pName, int pArgCount)
		{
			var lKey = (pType, pName, pArgCount);
			MethodInfo lFound;
			if (sCache.TryGetValue(lKey, out lFound)) return lFound;
			for (Type lType = pType; lFound == null && lType != null && lType != typeof(MonoBehaviour); lType = lType.BaseType)
			{
				foreach (MethodInfo lMethod in lType.GetMethods(cFlags))
				{
					int lCount = lMethod.Name == pName ? lMethod.GetParameters().Length : 2;
					if (lCount > 1) continue;
					if (lFound == null || lCount == pArgCount) lFound = lMethod;
				}
			}
			sCache[lKey] = lFound;
			return lFound;
		}

		// calls the message if the script has it; false when it has none
		internal static bool Send(MonoBehaviour pScript, string pName, object pArg, int pArgCount)
		{
			MethodInfo lMethod = Find(pScript.GetType(), pName, pArgCount);
			if (lMethod == null) return false;
			Invoke(pScript, lMethod, pArg);
			return true;
		}

		// an exception thrown by the script is logged and the frame goes on, as in Unity
		internal static object Invoke(object pTarget, MethodInfo pMethod, object pArg)
		{
			try
			{
				return pMethod.Invoke(pTarget, pMethod.GetParameters().Length == 0 ? null : new object[] { pArg });
			}
			catch (TargetInvocationException lException)
			{
				Debug.LogException(lException.InnerException ?? lException);
			}
			return null;
		}
	}
}
