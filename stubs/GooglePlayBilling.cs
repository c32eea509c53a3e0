// Stand-in for the Google Play in-app billing plug-in (GoogleIAB and its manager's events). This is
// a stand-in: billing is supported, nothing is ever paid, so a purchase answers with
// purchaseFailedEvent and the inventory holds no purchase, unless a test has recorded one with
// GoogleIAB.RecordPurchaseForTest. Answers come on a later frame, as on a device.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A completed purchase of one product.
/// </summary>
public class GooglePurchase
{
    public string productId { get; private set; }

    internal GooglePurchase(string sku)
    {
        productId = sku;
    }
}

/// <summary>
/// The store's description of one product that the game asked about.
/// </summary>
public class GoogleSkuInfo
{
    public string productId { get; private set; }

    internal GoogleSkuInfo(string sku)
    {
        productId = sku;
    }
}

/// <summary>
/// The billing events the game listens to.
/// </summary>
public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void RaiseBillingSupported()
    {
        Action handler = billingSupportedEvent;
        if (handler != null)
        {
            handler();
        }
    }

    internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Action<List<GooglePurchase>, List<GoogleSkuInfo>> handler = queryInventorySucceededEvent;
        if (handler != null)
        {
            handler(purchases, skus);
        }
    }

    internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
    {
        Action<GooglePurchase> handler = purchaseSucceededEvent;
        if (handler != null)
        {
            handler(purchase);
        }
    }

    internal static void RaisePurchaseFailed(string error, int response)
    {
        Action<string, int> handler = purchaseFailedEvent;
        if (handler != null)
        {
            handler(error, response);
        }
    }
}

/// <summary>
/// The billing calls the game makes.
/// </summary>
public static class GoogleIAB
{
    // Google Play's response code for a purchase the user did not complete.
    const int ResponseUserCanceled = 1;

    static readonly List<GooglePurchase> recordedPurchases = new List<GooglePurchase>();

    /// <summary>
    /// Test hook (the host never calls it): records that the product was paid for, so a later
    /// purchaseProduct of it succeeds and queryInventory lists it.
    /// </summary>
    public static void RecordPurchaseForTest(string sku)
    {
        if (FindPurchase(sku) == null)
        {
            recordedPurchases.Add(new GooglePurchase(sku));
        }
    }

    public static void init(string publicKey)
    {
        Engine.RunNextFrame(GoogleIABManager.RaiseBillingSupported);
    }

    public static void purchaseProduct(string sku)
    {
        GooglePurchase purchase = FindPurchase(sku);
        if (purchase != null)
        {
            Engine.RunNextFrame(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
        }
        else
        {
            Engine.RunNextFrame(() => GoogleIABManager.RaisePurchaseFailed("Purchase of " + sku + " was not paid", ResponseUserCanceled));
        }
    }

    public static void queryInventory(string[] skus)
    {
        List<GooglePurchase> purchases = new List<GooglePurchase>(recordedPurchases);
        List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
        foreach (string sku in skus)
        {
            infos.Add(new GoogleSkuInfo(sku));
        }
        Engine.RunNextFrame(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos));
    }

    static GooglePurchase FindPurchase(string sku)
    {
        foreach (GooglePurchase purchase in recordedPurchases)
        {
            if (purchase.productId == sku)
            {
                return purchase;
            }
        }
        return null;
    }
}
