/*
 * Logging wrappers that format with String.Format and pass the result to Unity's log calls.
 * Because of Conditional, calls to them are removed at compile time, arguments included, unless
 * DEBUG_LOG is defined, or for assert either DEBUG_LOG or UNITY_EDITOR.
 */
using System;
using UnityEngine;

public class IDebug
{
	[System.Diagnostics.Conditional("DEBUG_LOG")]
	public static void log(string strFormat, params object[] paramList) 
	{ 
		// paramList fills {0}, {1} and so on in strFormat; too few arguments for the placeholders
		// makes String.Format throw FormatException.
		Debug.Log(String.Format(strFormat, paramList));
	}

	[System.Diagnostics.Conditional("DEBUG_LOG")]
	public static void warn(string strFormat, params object[] paramList) 
	{ 
		Debug.LogWarning(String.Format(strFormat, paramList));
	}

	[System.Diagnostics.Conditional("DEBUG_LOG")]
	public static void error(string strFormat, params object[] paramList) 
	{ 
		Debug.LogError(String.Format(strFormat, paramList));
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG_LOG")]
	public static void assert(bool bCondition)
	{ 
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG_LOG")]
	public static void assert(bool bCondition, string strAssetString)
	{ 
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG_LOG")]
	public static void assert(bool bCondition, string strAssetString, bool bPauseOnFail)
	{
		if(!bCondition)
		{
			Debug.LogError("assert failed! " + strAssetString);
			if (bPauseOnFail)
				Debug.Break();
		}
	}
}
