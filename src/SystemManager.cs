/*
 * Sets up platform services on its GameObject. It adds the Android in-app, leaderboard and cloud
 * managers, starts an analytics session, and keeps the object across scene loads. It also provides
 * the static network check that the wrappers use.
 */
using UnityEngine;
using System;

public class SystemManager : MonoBehaviour {	
	public IDInAppManager.InAppData[] _InAppsData;
	
	/**********************************************************************/
	public static event Action<ScreenOrientation> EventScreenOrientationChanged;
	
	/**********************************************************************/
	void Awake () {	
		
		// The product list set in the inspector is handed to the in-app manager as soon as it is
		// added, so its getters have a list to read.
		gameObject.AddComponent<IDInAppManagerAndroid>()._InApps = _InAppsData;
		gameObject.AddComponent<IDGameCenterWrapperAndroid>();
		gameObject.AddComponent<IDCloudManagerAndroid>();
		
		FlurryWrapper.startSession("YOUR_FLURRY_API_KEY_1", "YOUR_FLURRY_API_KEY_2", "YOUR_FLURRY_API_KEY_3");
		FlurryWrapper.logEvent("Start Game", false);
		// Keeps this GameObject, and the components just added to it, alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	/**********************************************************************/
	public static bool IsInternetConnection
	{
		// True whenever any network is reachable; it does not confirm that a request will succeed.
		get { return (Application.internetReachability != NetworkReachability.NotReachable); }
    }
	
	/**********************************************************************/
	public static bool IsMinOSVersion(float fMinOSVersion)
	{
        return false;
    }
}
