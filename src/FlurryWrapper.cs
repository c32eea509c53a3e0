/*
 * Static forwarding layer over the FlurryAnalytics plugin: session start, event logging and ending
 * timed events go straight to it, while adsClearKeywords only logs a warning.
 */
using System.Collections.Generic;
using Prime31;


public class FlurryWrapper : UnityEngine.MonoBehaviour
{
	public static void adsClearKeywords() 
	{
		UnityEngine.Debug.LogWarning("FlurryWrapper->adsClearKeywords->Metoda nie zaimplementowana dla Androida !");
	}
	
	/// <summary>
	/// Only strKeyAndroid is passed on; the other two keys are not read.
	/// </summary>
	public static void startSession( string strKeyiOS, string strKeyAndroid, string strKeyAmazon )
	{
		FlurryAnalytics.startSession( strKeyAndroid, false );
	}

	public static void logEvent( string eventName, bool isTimed = false )
	{
		FlurryAnalytics.logEvent( eventName, isTimed );
	}
	
	public static void endTimedEvent( string eventName )
	{
		FlurryAnalytics.endTimedEvent( eventName );
	}

	public static void endTimedEvent( string eventName, Dictionary<string, string> parameters )
	{
		FlurryAnalytics.endTimedEvent( eventName );
	}
}
