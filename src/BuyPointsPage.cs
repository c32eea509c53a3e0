/*
 * Drives an in-app purchase page. OpenIAP fills the IAPSelector with a Tapjoy entry first,
 * followed by the eligible store products. HandleIAP buys the selected product or opens Tapjoy
 * offers, and ClosePage closes the selector. While the MenuPage is active, Update hides the buy
 * button during a drag and relabels it with the selected product's price when it reappears.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Strona zawieraj¹cy jedynie wyœwietlenie przycisku,
/// i otwarcia/zamkniêcia ekranu.
/// </summary>
public class BuyPointsPage : MonoBehaviour
{
    public GameObject BuyButton;
    public GameObject RestoreTransactionsButton;
    public TextMesh BuyButtonText;
    public IAPSelector Selector;
    public TextMesh buyButtonText;

    public Texture2D _TapjoyIcon;

    /// <summary>
    /// Runs parallel to the selector's items: position i holds a store product index, or -1 for the
    /// Tapjoy entry; it is filled only by OpenIAP, so selection lookups assume OpenIAP has run.
    /// </summary>
    List<int> m_vItems;
    MenuPage m_COMenuPage;


    void Awake()
    {
        LocalizationManager.EventNewLanguageLoaded += EvNewLanguageLoaded;
    }

    void OnDestroy()
    {
        LocalizationManager.EventNewLanguageLoaded -= EvNewLanguageLoaded;
    }

    void Start()
    {
        m_vItems = new List<int>();
        m_COMenuPage = gameObject.GetComponent<MenuPage>();
        buyButtonText.text = LocalizationManager.singleton.GetText("IQ_040");
        LocalizationTextMesh.UpdateCharacterSize(buyButtonText, new Vector2(6.14f, 1.29f), 0.25f);
    }

    void Update()
    {
        if (m_COMenuPage.Aktywne == true)
            ActiveUpdate();
    }

    void ActiveUpdate()
    {
        // The label is rebuilt only on the frame the button is shown again, so it changes once per
        // drag rather than every frame.
        if (Selector.isGrabbed())
            BuyButton.SetActive(false);
        else if (!BuyButton.activeSelf)
        {
            BuyButton.SetActive(true);
            // The selector position is translated through m_vItems; a negative entry is the Tapjoy
            // item, which gets the default label instead of a price.
            int nIndex = m_vItems[Selector.GetSelectedItem()];
            if (nIndex >= 0)
                BuyButtonText.text = LocalizationManager.singleton.GetText("IQ_022") + " $" + Store.instance.getProduct(nIndex).price;
            else
                BuyButtonText.text = LocalizationManager.singleton.GetText("IQ_040");
            LocalizationTextMesh.UpdateCharacterSize(BuyButtonText, new Vector2(6.14f, 1.29f), 0.25f);
        }
    }

    void OpenIAP()
    {
        Selector.ClearSelector();
        m_vItems.Clear();        
        int nItemID=0;

        // Item ID 0 is always the Tapjoy entry, which keeps selector IDs and m_vItems positions
        // aligned.
        Selector.AddItem(nItemID++, _TapjoyIcon);
        m_vItems.Add(-1);
        for (int i = 0; i < Store.instance.getProductsNo(); i++)
        {
            // Only products with amount 0 and extraPoints set are listed; special packs are also
            // left out once the whole pack is bought.
            if (Store.instance.getProduct(i).amount == 0 && Store.instance.getProduct(i).extraPoints)
            {
                if (Store.instance.getProduct(i).specialPack)
                {
                    if (!Store.instance.isWholePackBought())
                    {
                        Selector.AddItem(nItemID++, Store.instance.getProduct(i).icon);
                        m_vItems.Add(i);
                    }
                }
                else
                {
                    Selector.AddItem(nItemID++, Store.instance.getProduct(i).icon);
                    m_vItems.Add(i);
                }
            }
        }
        int nSelectedIndex = m_vItems[Selector.GetSelectedItem()];
        if (nSelectedIndex >= 0)
            BuyButtonText.text = LocalizationManager.singleton.GetText("IQ_022") + " $" + Store.instance.getProduct(nSelectedIndex).price;
        else
            BuyButtonText.text = LocalizationManager.singleton.GetText("IQ_040");
        LocalizationTextMesh.UpdateCharacterSize(BuyButtonText, new Vector2(6.14f, 1.29f), 0.25f);
    }

    void HandleIAP(Buttons button_id)
    {
        print(button_id);

        int nItemIndex = Selector.GetSelectedItem();

        if (button_id == Buttons.BuyIAP)
        {
            // Only the BuyIAP button acts; other IDs are just printed.
            if (m_vItems[nItemIndex] >= 0)
                Store.instance.BuyItem(m_vItems[nItemIndex]);
            else
            {
                Tapjoy.instance.showOffers();
            }
        }
    }



    void ClosePage()
    {
        Selector.Close();
    }

    void EvNewLanguageLoaded(LocalizationManager.ELanguageID eLanguageID)
    {
        // Only buyButtonText is relocalised here; BuyButtonText gets its text again on the next
        // OpenIAP or re-show.
        buyButtonText.text = LocalizationManager.singleton.GetText("IQ_040");
        LocalizationTextMesh.UpdateCharacterSize(buyButtonText, new Vector2(6.14f, 1.29f), 0.25f);
    }


}
