/*
 * Tracks which in-app products the player owns, storing ownership as PlayerPrefs integers keyed by
 * product ID. Awake migrates legacy purchase keys once and then loads each product's amount, so
 * migrated purchases show as owned. Purchases reported by IDInAppManager flow through
 * ProductBought, which marks the product, applies its extras and raises EventItemBought. All
 * product access goes through productsForAndroid, so every index used here refers to that
 * inspector-configured array. Tapjoy point grants add points and schedule a cloud upload five
 * seconds later.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// A platform neutral store.
/// </summary>

public class Store : MonoBehaviour
{
	/// <summary>
	/// Set in Awake before the loading loop, which itself reads products through this field.
	/// </summary>
	public static Store instance;
    //avalible product
    public CProduct[] productsForFree;
    public CProduct[] productsForFull;
    public CProduct[] productsForAndroid;

    //has one of super packs been bought
    public bool AllBought;

    void Awake()
    {
        convertOldSave();
        instance = this;
        Init ();

        // Ownership comes back as 0 or 1 from the key named by each product ID; products never
        // bought read 0.
        for (int i = 0; i < getProductsNo(); ++i)
        {            
            Store.instance.getProduct(i).amount = PlayerPrefs.GetInt(Store.instance.getProduct(i).id,0);            
        }
        
        checkAllBought();
		GameMenu.EventBtnRestoreTransactionsPressed += new System.Action(EvBtnRestoreTransactionsPressed);
        IDInAppManager.EventPurchaseSuccesfull += new System.Action<string>(EvPurchaseSuccesfull);
    }

    public static event System.Action<string> EventItemBought;

    void OnDestroy() {
		GameMenu.EventBtnRestoreTransactionsPressed -= new System.Action(EvBtnRestoreTransactionsPressed);
        IDInAppManager.EventPurchaseSuccesfull -= new System.Action<string>(EvPurchaseSuccesfull);
    }


    #region TapJoy Methods
    /// <summary>
    /// Tapjoy points are only received while this component is enabled, unlike the purchase and
    /// restore handlers, which live from Awake to OnDestroy.
    /// </summary>
    void OnEnable()
    {
        Tapjoy.EventTapjoyPoints += new System.Action<int>(EvTapjoyPoints);
    }

    void OnDisable()
    {
        Tapjoy.EventTapjoyPoints -= new System.Action<int>(EvTapjoyPoints);
    }
    #endregion

    void convertOldSave()
    {
        // The flag is set first so the migration runs once; each legacy key found set to 1 is
        // copied to the matching product-ID key.
        if (PlayerPrefs.GetInt("OldSaveConverted", 0) == 0)
        {
            PlayerPrefs.SetInt("OldSaveConverted", 1);

            if (PlayerPrefs.GetInt("IAP Item_0", 0) == 1)
            {
                PlayerPrefs.SetInt("pl.lorlarix.iQuariumHD.5000pts", 1);
            }
            if (PlayerPrefs.GetInt("IAP Item_1", 0) == 1)
            {
                PlayerPrefs.SetInt("pl.lorlarix.iQuariumHD.5000pts.PirateTheme", 1);
            }
            if (PlayerPrefs.GetInt("IAP Item_2", 0) == 1)
            {
                PlayerPrefs.SetInt("pl.lorlarix.iQuariumHD.5000pts.ZombieTheme", 1);
            }
            if (PlayerPrefs.GetInt("IAP Item_3", 0) == 1)
            {
                PlayerPrefs.SetInt("pl.lorlarix.iQuariumHD.GangstaTheme2", 1);
            }
            if (PlayerPrefs.GetInt("IAP Item_4", 0) == 1)
            {
                PlayerPrefs.SetInt("pl.lorlarix.iQuariumHD.PinkTheme", 1);
            }
            if (PlayerPrefs.GetInt("IAP Item_5", 0) == 1)
            {
                PlayerPrefs.SetInt("pl.lorlarix.iQuariumHD.MilitaryTheme", 1);
            }
            if (PlayerPrefs.GetInt("IAP Item_7", 0) == 1)
            {
                PlayerPrefs.SetInt("pl.lorlarix.iQuariumHD.XmasTheme", 1);
            }
            if (PlayerPrefs.GetInt("IAP Item_8", 0) == 1)
            {
                PlayerPrefs.SetInt("pl.lorlarix.iQuariumHD.2011Theme", 1);
            }
            if (PlayerPrefs.GetInt("IAP Pack01", 0) == 1)
            {
                PlayerPrefs.SetInt("pl.lorlarix.iQuariumHD.Bundle4Themes5000pts", 1);
            }
        }
    
    }

    public CProduct getProduct(int aIdx)
    {
        return productsForAndroid[aIdx];
    }

    public int getProductsNo()
    {
        return productsForAndroid.Length;
    }

    // Initialise the scene
    void Init()
    {
        
    }

    void checkAllBought()
    {
        int idx = 0;
        for (int i = 0; i < getProductsNo(); ++i)
        {
            idx += getProduct(i).amount;
        }
        // True when at most one product is unowned, e.g. 10 products with 9 owned gives 9 >= 9.
        if (idx >= getProductsNo()-1)
        {
            AllBought = true;
        }
        else
            AllBought = false;
    }

	public void RestoreCompletedTransactions()
	{
		TSingleton<IDInAppManager>.singleton.RestoreCompletedTransactions();
	}

	// Try to buy this product
	public void BuyItem(int aProductNumber)
	{
        TSingleton<IDInAppManager>.singleton.PurchaseProduct(getProduct(aProductNumber).id);
	}

    //
    // Called by whatever handles the purchase of the product.
    //
    public void ProductBought (string strProductID)
    {
        // Any purchase report sets this flag, even one for a product already owned.
        PlayerPrefs.SetInt("Reklamy", 1);
        for (int i = 0; i < getProductsNo(); ++i)
		{
            // The amount check makes a repeat report for an owned product change nothing, but the
            // event below still fires.
            if (getProduct(i).id == strProductID && getProduct(i).amount == 0)
			{
				getProduct(i).amount = 1;
                if (getProduct(i).extraPoints)
                {
                    SaveGame.ExtraPoints += 1;
                }

                PlayerPrefs.SetInt(strProductID, 1);

                if (getProduct(i).specialPack)
                {
                    // Indices 7, 4, 6 and 2 of productsForAndroid. Each recursive call recomputes
                    // AllBought and raises its own EventItemBought. Recursion ends because each
                    // product is marked owned before its pack is expanded, so a second visit skips
                    // it.
                    ProductBought(getProduct(7).id);//ekskluziw
                    ProductBought(getProduct(4).id);//pink
                    ProductBought(getProduct(6).id);//xmas
                    ProductBought(getProduct(2).id);//zombie
                }
			}
		}

        checkAllBought();
		
        if (EventItemBought != null)
		{
            EventItemBought(strProductID);
		}
    }

    public bool isWholePackBought()
    {
        int n = 0;
        // Same four indices as the special pack; true only when all four are owned.
        n += getProduct(7).amount;
        n += getProduct(4).amount;
        n += getProduct(6).amount;
        n += getProduct(2).amount;
        if (n < 4)
            return false;
        else
            return true;
    }

    public bool pointsToBuy()
    {
        return true;
    }

	#region Event handlers

	void EvBtnRestoreTransactionsPressed()
	{
		RestoreCompletedTransactions();
	}

    void EvTapjoyPoints(int points)
    {
        SaveGame.AddPoints(points);
        SaveGame.RefreshPoints();
        // The cloud upload waits five seconds after the points are added.
        StartCoroutine(DelayedSendMessage());
    }

    IEnumerator DelayedSendMessage()
    {
        yield return new WaitForSeconds(5f);
        TSingleton<IDCloudManager>.singleton.SendDataToCloud();
    }

    #endregion

    #region IDInAppManager Handlers

    void EvPurchaseSuccesfull(string strProductID)
    {
        ProductBought(strProductID);
    }

    #endregion
}
