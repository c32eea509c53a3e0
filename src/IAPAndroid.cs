/*
 * Connects the game's store to Google Play billing through the GoogleIAB plugin. Awake keeps a
 * persistent instance and initializes billing, and OnEnable and OnDisable attach and detach
 * handlers on GoogleIABManager events. purchase and restorePurchases start requests whose results
 * come back through those handlers. A successful purchase and each purchase returned by an
 * inventory query both go to Store.instance.ProductBought by product id, so restoring takes the
 * same path as buying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPAndroid : MonoBehaviour
{
    public static IAPAndroid instance;
	bool billingSupported;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
		
		// A second instance only logs a message; it still replaces the static reference.
		if (instance != null)
			Debug.Log("Error:  Already an instance of IAPAndroid.  Should only be one",this);
		
		instance = this;
		
		// Stays false until the plugin raises billingSupportedEvent.
		billingSupported = false;

        string base64Key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
        GoogleIAB.init(base64Key);
    }

    void OnEnable()
    {
        GoogleIABManager.purchaseSucceededEvent += EvPurchaseSuccesfull;
		GoogleIABManager.billingSupportedEvent += EvBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += EvBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent += EvQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent += EvQueryInventoryFailed;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += EvPurchaseCompleteAwaitingVerification;
		GoogleIABManager.purchaseFailedEvent += EvPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += EvConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent += EvConsumePurchaseFailed;
    }

    /// <summary>
    /// Mirrors OnEnable, so the static plugin events stop calling this object once it is disabled
    /// or destroyed.
    /// </summary>
    void OnDisable()
    {
        GoogleIABManager.purchaseSucceededEvent -= EvPurchaseSuccesfull;
		GoogleIABManager.billingSupportedEvent -= EvBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= EvBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent -= EvQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent -= EvQueryInventoryFailed;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= EvPurchaseCompleteAwaitingVerification;
		GoogleIABManager.purchaseFailedEvent -= EvPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent -= EvConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent -= EvConsumePurchaseFailed;
    }
	
	public bool isBillingSupported()
	{
		return billingSupported;
	}

    public void purchase(string sku)
    {
        GoogleIAB.purchaseProduct(sku);
    }
	
	public void restorePurchases()
	{
		// Only products in this list are queried; a product not named here is never restored.
		string[] theSkus =
        {
           "pl.lorlarix.iquarium.5000pts",
           "pl.lorlarix.iquarium.5000pts.piratetheme",
           "pl.lorlarix.iquarium.5000pts.zombietheme",
           "pl.lorlarix.iquarium.xmastheme",
           "pl.lorlarix.iquarium.gangstatheme",
           "pl.lorlarix.iquarium.2011theme",
           "pl.lorlarix.iquarium.bundle4themes5000pts",
           "pl.lorlarix.iquarium.militarytheme",
           "pl.lorlarix.iquarium.pinktheme",
        };
		
		GoogleIAB.queryInventory(theSkus);
	}

    void EvPurchaseSuccesfull(GooglePurchase purchase)
    {
		Store.instance.ProductBought(purchase.productId);	
    }
	
	void EvBillingSupported()
	{
		billingSupported = true;
	}
	
	void EvBillingNotSupported(string error)
	{
		billingSupported = false;
	} 
	
	void EvQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		// Every owned purchase is reported, including ones granted before, so ProductBought
		// receives each owned product again on every restore.
		foreach (GooglePurchase purchase in purchases)
		{
			Store.instance.ProductBought(purchase.productId);
		}
	}
	
	void EvQueryInventoryFailed(string error)
	{
		
	}
	
	void EvPurchaseCompleteAwaitingVerification(string purchaseData, string signature)
	{
		
	}
	
	void EvPurchaseFailed(string error, int nResponse)
	{
		// Matches on the error text; other failures show the player no message.
		if(error.Contains("Item Already Owned"))
		{
			EtceteraAndroid.showToast("Item already owned. Try to restore transactions.", true);	
		}
	}
	
	void EvConsumePurchaseSucceeded(GooglePurchase purchase)
	{
	}
	
    void EvConsumePurchaseFailed(string error)
	{
	}
}
