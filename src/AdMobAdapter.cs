/*
 * Removes its object when told a banner is shown, and can raise EventStartAdMob sixty seconds
 * after a banner failure.
 */
using System.Collections;
using UnityEngine;
using System;

public class AdMobAdapter : MonoBehaviour {
	public string iPadId = string.Empty;
	public string iPhoneId = string.Empty;
	
	private bool m_bBannerCreated = false;
	
	public static event System.Action EventStartAdMob;
	
	void EviAdBannerDidChange(bool bShow)
	{
		if( bShow)
		{
			EvBannerDestroyed();
		}
	}
	
    IEnumerator EviAdBannerFailToCreate()
	{
		// This is a coroutine, so the wait only happens when it is started with StartCoroutine.
		yield return new WaitForSeconds(60.0f);
		if (EventStartAdMob != null)
			EventStartAdMob();
		yield break;
	}
	
    void EvBannerDestroyed()
	{
		Destroy(gameObject);
	}
}
