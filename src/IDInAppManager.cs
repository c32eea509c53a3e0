/*
 * Holds the configured list of in-app products, filters it by the consumable flag, and raises
 * static purchase events. The base class reports every purchase as successful at once and always
 * reports the shop as ready, so it works with no store behind it. Subclasses override
 * PurchaseProduct, IsShopReady and RestoreCompletedTransactions. A flag in preferences records
 * whether transactions have been restored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IDInAppManager : TSingleton<IDInAppManager>{
	/* Data */
	[Serializable]
	public class InAppData{
		/// <summary>
		/// Product identifier passed to PurchaseProduct and returned by the ID getters.
		/// </summary>
		public string _InAppID;
		/// <summary>
		/// Decides whether GetInAppsData and GetInAppsID include this product for true or for
		/// false.
		/// </summary>
		public bool _Consumable;
	}
	
	/* Public data to edit */
	public InAppData[] _InApps;

	/* Protected var */
	protected bool m_bRestoringTransactions = false;
	
	/* Events */
	/*****************************FIRE EVENT*******************/
	// Event when purchase is completed
	public static event Action<string> EventPurchaseSuccesfull;
	// Event when purchase is revoked
	public static event Action<string> EventPurchaseRevoked;

	/* Acqess props */
	/* When resore transaction on itunes are  called event is triger so scene can 
	 * behave defrent when game start first time then load saved game
	 * Sets and gets from save preferences
	 */
	/**********************************************************************/
	public static bool HasRestoredTransactions 
	{
		// Stored as 1 or 0 in PlayerPrefs; any value other than 1 reads as false.
		get { return (PlayerPrefs.GetInt("RestoredTransactions", 0) == 1) ? true : false; }
		set{
			PlayerPrefs.SetInt("RestoredTransactions", (value) ? 1 : 0);
		}
	}
	
	/* Unity functions ************++*/
	/**********************************************************************/
	protected override void Awake() {
		base.Awake();
		if (this == IDInAppManager.singleton) {
		}
	}
	
	/**********************************************************************/
	protected override void OnDestroy() {
		if (this == IDInAppManager.singleton) {
		}
		base.OnDestroy();	
	}

	/**********************************************************************/
	public virtual void PurchaseProduct(string strProductID) {
		// No store is contacted; listeners hear about success immediately.
		FireEventPurchaseSuccesfull(strProductID);
	}
	
	/**********************************************************************/
	public virtual bool IsShopReady() {
		return true;
	}

	/**********************************************************************/
	public virtual void RestoreCompletedTransactions() {
	}
	
	/**********************************************************************/
	public InAppData[] GetInAppsData(bool bConsumable) {
		List<InAppData> vInAppsData = new List<InAppData>();

		// _InApps must be assigned before this runs, because a null array throws. Matching
		// products keep their configured order.
		for (int i = 0; i < _InApps.Length; ++i) {
			if (_InApps[i]._Consumable == bConsumable) {
				vInAppsData.Add(_InApps[i]);
			}
		}
		return vInAppsData.ToArray();	
	}

	/**********************************************************************/
	public string[] GetInAppsID(bool bConsumable) {
		List<string> vProductsStringID = new List<string>();

		for (int i = 0; i < _InApps.Length; ++i) {
			if (_InApps[i]._Consumable == bConsumable) {
				vProductsStringID.Add(_InApps[i]._InAppID);
			}
		}
		return vProductsStringID.ToArray();		
	}
	
	/**********************************************************************/
	public string[] GetAllInAppsID() {
		// Same length and order as _InApps, consumable or not.
		string[] astrInApps = new string[_InApps.Length];
		
		for (int i = 0; i < _InApps.Length; ++i) {
			astrInApps[i] = _InApps[i]._InAppID;
		}
		return astrInApps;		
	}
	
	/**********************************************************************/
	protected virtual void FireEventPurchaseSuccesfull(string strProductID) {
		if (EventPurchaseSuccesfull != null) {
			EventPurchaseSuccesfull(strProductID);
		}
	}
	
	/**********************************************************************/
	protected virtual void FireEventPurchaseRevoked(string strProductID) {
		if (EventPurchaseRevoked != null) {
			EventPurchaseRevoked(strProductID);
		}
	}
}
