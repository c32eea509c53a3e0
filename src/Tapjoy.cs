/*
 * Connects the Tapjoy plugin at start on Android or iPhone and handles the plugin's static events
 * for the component's lifetime, subscribing in Awake and unsubscribing in OnDestroy. Points the
 * plugin reports, whether fetched or newly earned, go to EventTapjoyPoints subscribers and are
 * then spent back through the plugin. After a successful connect it keeps one preloaded event
 * named "video_unit", and sends a new one each time that event's content disappears. The last
 * component to wake is kept in the static instance.
 */
using UnityEngine;
using System.Collections.Generic;
using AsyncOperations;
using System;

public class Tapjoy : MonoBehaviour, ITapjoyEvent
{
	public Texture2D icon;
	/// <summary>
	/// Assigned in Awake, so it points to whichever component woke last.
	/// </summary>
	public static Tapjoy instance;
	
	/// <summary>
	/// Receives the point count before that many points are spent. If there are no subscribers,
	/// points are neither reported nor spent.
	/// </summary>
	public static event Action<int> EventTapjoyPoints;
	
	private bool shouldTransition = false;
	/// <summary>
	/// Holds the current "video_unit" event. ContentDidDisappear compares against its name to
	/// decide whether to send a replacement.
	/// </summary>
	private TapjoyEvent diectPlayEvent;
	private TapjoyEvent sampleEvent;
	
	private string appId_android = "YOUR_ANDROID_APP_ID";
	private string key_android = "YOUR_ANDROID_SECRET_KEY";
	
	private static string ENABLE_LOGGING_IOS = "TJC_OPTION_ENABLE_LOGGING";
	private static string ENABLE_LOGGING_ANDROID = "enable_logging";
	
	/// <summary>
	/// Only Android and iPhone connect. On any other platform nothing is requested, so no connect
	/// handler ever fires.
	/// </summary>
	void Start()
	{
		// Attaches the current thread to the Java VM before the plugin makes its Android calls.
		if( Application.platform == RuntimePlatform.Android )
			AndroidJNI.AttachCurrentThread();
		
		Dictionary<string, object> flags = new Dictionary<string, object>();
		
		if( Application.platform == RuntimePlatform.Android ) 
		{ 
			flags.Add( ENABLE_LOGGING_ANDROID, true );
			
			TapjoyPlugin.RequestTapjoyConnect( appId_android, key_android, flags );
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			flags.Add( ENABLE_LOGGING_IOS, true );
			flags.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
			
			// Call this once with your Tapjoy app id and secret key
			TapjoyPlugin.RequestTapjoyConnect("YOUR_IOS_APP_ID", "YOUR_IOS_SECRET_KEY", flags);
		}
	}
	
	/// <summary>
	/// Subscribing here, before Start sends the connect request, means the connect result always
	/// finds its handlers.
	/// </summary>
	void Awake()
	{
		instance = this;
		
		// Initialize event handlers
		TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess;
		TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed;
		TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed += HandleGetTapPointsFailed;
		TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsFailed += HandleSpendTapPointsFailed;
		TapjoyPlugin.awardTapPointsSucceeded += HandleAwardTapPointsSucceeded;
		TapjoyPlugin.awardTapPointsFailed += HandleAwardTapPointsFailed;
		TapjoyPlugin.tapPointsEarned += HandleTapPointsEarned;
		TapjoyPlugin.getFullScreenAdSucceeded += HandleGetFullScreenAdSucceeded;
		TapjoyPlugin.getFullScreenAdFailed += HandleGetFullScreenAdFailed;
		TapjoyPlugin.videoAdStarted += HandleVideoAdStarted;
		TapjoyPlugin.videoAdFailed += HandleVideoAdFailed;
		TapjoyPlugin.videoAdCompleted += HandleVideoAdCompleted;
		TapjoyPlugin.viewOpened += HandleViewOpened;
		TapjoyPlugin.viewClosed += HandleViewClosed;
		TapjoyPlugin.showOffersFailed += HandleShowOffersFailed;
	}
	
	void OnApplicationPause(bool pause)
	{
		// While shouldTransition is false, pause and resume are forwarded to the plugin. On resume
		// the balance is fetched again, so points earned while away get reported.
		if (!shouldTransition)
		{
			if (pause)
			{
				TapjoyPlugin.AppPause();
			}
			else
			{
				TapjoyPlugin.AppResume();
				TapjoyPlugin.GetTapPoints();
			}
		}
	}
	
	/// <summary>
	/// Removes every handler that Awake added. The plugin's events are static, so without this they
	/// would keep calling the destroyed component.
	/// </summary>
	void OnDestroy()
	{
		// Remove Event Handlers
		TapjoyPlugin.connectCallSucceeded -= HandleTapjoyConnectSuccess;
		TapjoyPlugin.connectCallFailed -= HandleTapjoyConnectFailed;
		TapjoyPlugin.getTapPointsSucceeded -= HandleGetTapPointsSucceeded;
		TapjoyPlugin.getTapPointsFailed -= HandleGetTapPointsFailed;
		TapjoyPlugin.spendTapPointsSucceeded -= HandleSpendTapPointsSucceeded;
		TapjoyPlugin.spendTapPointsFailed -= HandleSpendTapPointsFailed;
		TapjoyPlugin.awardTapPointsSucceeded -= HandleAwardTapPointsSucceeded;
		TapjoyPlugin.awardTapPointsFailed -= HandleAwardTapPointsFailed;
		TapjoyPlugin.tapPointsEarned -= HandleTapPointsEarned;
		TapjoyPlugin.getFullScreenAdSucceeded -= HandleGetFullScreenAdSucceeded;
		TapjoyPlugin.getFullScreenAdFailed -= HandleGetFullScreenAdFailed;
		TapjoyPlugin.videoAdStarted -= HandleVideoAdStarted;
		TapjoyPlugin.videoAdFailed -= HandleVideoAdFailed;
		TapjoyPlugin.videoAdCompleted -= HandleVideoAdCompleted;
		TapjoyPlugin.viewOpened -= HandleViewOpened;
		TapjoyPlugin.viewClosed -= HandleViewClosed;
		TapjoyPlugin.showOffersFailed -= HandleShowOffersFailed;
	}

	public void showOffers()
	{
		TapjoyPlugin.ShowOffers();
	}
	
	/// <summary>
	/// Call these functions in the event handlers
	/// </summary>
	#region Tapjoy native callback handlers
	public void HandleTapjoyConnectSuccess()
	{
        // Fetches the balance first, then creates and preloads the "video_unit" event so its
        // content is ready before it is needed.
        TapjoyPlugin.GetTapPoints();

        diectPlayEvent = new TapjoyEvent("video_unit", this);
        diectPlayEvent.EnablePreload(true);
        diectPlayEvent.Send();
       }
	
	public void HandleTapjoyConnectFailed()
	{
	}
	
	private void HandleGetTapPointsSucceeded(int points)
	{
		// Reports the balance, then spends the same amount. For example, a balance of 30 raises
		// EventTapjoyPoints(30) and then calls SpendTapPoints(30), so the next fetch does not
		// report those 30 again. A balance of zero or less does nothing.
		if (points > 0 && EventTapjoyPoints != null)
        {
		    EventTapjoyPoints(points);
            TapjoyPlugin.SpendTapPoints(points);
		}
	}

	public void HandleGetTapPointsFailed()
	{
	}

	public void HandleSpendTapPointsSucceeded(int points)
	{
	}

	public void HandleSpendTapPointsFailed()
	{
	}

	public void HandleAwardTapPointsSucceeded()
	{
		// A successful award changes the balance, so it is fetched again. The new amount then goes
		// through HandleGetTapPointsSucceeded.
		TapjoyPlugin.GetTapPoints();
	}

	public void HandleAwardTapPointsFailed()
	{
	}

	public void HandleTapPointsEarned(int points)
	{
		// The alert is shown on every call, even when the points are not reported.
		TapjoyPlugin.ShowDefaultEarnedCurrencyAlert();

		if (points > 0 && EventTapjoyPoints != null)
        {
	        EventTapjoyPoints(points);
            TapjoyPlugin.SpendTapPoints(points); 
		}
	}

	public void HandleGetFullScreenAdSucceeded()
	{
		// Shows the full-screen ad as soon as it has loaded.
		TapjoyPlugin.ShowFullScreenAd();
	}

	public void HandleGetFullScreenAdFailed()
	{
	}

	public void HandleVideoAdStarted()
	{
	}

	public void HandleVideoAdFailed()
	{
	}

	public void HandleVideoAdCompleted()
	{
	}

	public void HandleViewOpened(TapjoyViewType viewType)
	{
	}
	
	public void HandleViewClosed(TapjoyViewType viewType)
	{
	}
	
	public void HandleShowOffersFailed()
	{
	}
	#endregion

	#region TapjoyEvent Callbacks
	/// <summary>
	/// Handle Event Callbacks
	/// </summary>
	public void SendEventSucceeded( TapjoyEvent tapjoyEvent, bool contentIsAvailable)
	{
	}
	
	public void ContentIsReady( TapjoyEvent tapjoyEvent, int status )
	{
		
	}
	
	public void SendEventFailed( TapjoyEvent tapjoyEvent, string error )
	{
	}
	

	
	public void ContentDidAppear( TapjoyEvent tapjoyEvent )
	{
	}
	
	public void ContentDidDisappear( TapjoyEvent tapjoyEvent )
	{
		// Only the "video_unit" event is replaced. A new preloaded event is sent so the next one
		// is ready.
		if(tapjoyEvent.GetName() == diectPlayEvent.GetName())
        {
            diectPlayEvent = new TapjoyEvent("video_unit", this);
            diectPlayEvent.EnablePreload(true);
            diectPlayEvent.Send();
        }
	}
	
	public void DidRequestAction( TapjoyEvent tapjoyEvent, TapjoyEventRequest request )
	{
		// Marks every request as completed at once, without acting on it.
		request.EventRequestCompleted();
	}
	#endregion
	
	#region Debugging Functions
	/// <summary>
	/// Print messages from native plugin to console
	/// </summary>
	
	[System.Diagnostics.Conditional("DEBUG_TAPJOY")]
	private void Log( string strLog )
	{
		// Because of the Conditional attribute, calls to Log are compiled away unless DEBUG_TAPJOY
		// is defined.
		Debug.Log(strLog);
	}

	#endregion

}
