/*
 * Downloads an asset bundle at most once and instantiates its main asset. The download starts only
 * after the level has run for more than five seconds, and only if a connection was reported when
 * the component started.
 */
using UnityEngine;
using System.Collections;

public class DynamicLoader : MonoBehaviour
{
    private bool internet = false;
    private bool bundle_loaded = false;
	
	void Start()
	{
		internet = SystemManager.IsInternetConnection;
	}
	
    void Update()
    {
        if(!bundle_loaded && internet && Time.timeSinceLevelLoad > 5)
            StartCoroutine(Load());		
    }
	
    IEnumerator Load()
    {
        if(!bundle_loaded && internet)
    	{
        	// This flag is set before the yield. StartCoroutine runs the coroutine up to its first
        	// yield at once, so Update, which runs every frame, cannot start a second download.
        	bundle_loaded = true;

        	WWW download = new WWW("https://www.content-host.example/bundles/Resource.unity3d");
        	yield return download;
        	if (download.error == null) 
    		{
        	    AssetBundle bundle = download.assetBundle;
        	    if (bundle != null) 
        	    	Object.Instantiate(bundle.mainAsset );
			}
		}
    }
}
