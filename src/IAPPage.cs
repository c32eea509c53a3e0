/*
 * Lists purchasable products in an IAPSelector and drives its buy button. OpenIAP fills the
 * selector with an offers entry followed by qualifying store products. It records in items_list
 * the product index behind each slot, and the selected slot then sets the button label. HandleIAP
 * either buys that product or opens the offers screen. While the page is active, the buy button is
 * hidden during a drag and relabelled when it reappears.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPPage : MonoBehaviour
{
	public GameObject BuyButton;
	public GameObject RestoreTransactionsButton;
	public TextMesh BuyButtonText;
	public IAPSelector Selector;

	public Texture2D _TapjoyIcon;

	/// <summary>
	/// Slot-to-product map kept parallel to the selector's items; -1 marks the offers slot.
	/// </summary>
	private List<int> items_list=null;

	MenuPage menu_page=null;

	void Start () 
	{
		items_list = new List<int>();
        menu_page = gameObject.GetComponent<MenuPage>();
	}
	
	void Update ()
	{ 
		if (menu_page.Aktywne)
			ActiveUpdate();
	}

    void ActiveUpdate()
    {
		if (Selector.isGrabbed()) {
			BuyButton.SetActive(false);
		} else if (!BuyButton.activeSelf) {
			BuyButton.SetActive(true);	
			int itemID = (int)items_list[Selector.GetSelectedItem()];
			if (itemID>=0)
			{
			BuyButtonText.text = TSingleton<LocalizationManager>.singleton.GetText("IQ_022")+" $"+Store.instance.getProduct(itemID).price;
			}
			else
			{
			BuyButtonText.text = TSingleton<LocalizationManager>.singleton.GetText("IQ_040");	
			}
			LocalizationTextMesh.UpdateCharacterSize(BuyButtonText, new Vector2(6.14f,1.29f), 0.25f);
						
			}
		
		RestoreTransactionsButton.SetActive(!IDInAppManager.HasRestoredTransactions);				
	}
	
    void OpenIAP()
    {
		Selector.ClearSelector();
		items_list.Clear();
        int item_no = 0;
		
		Selector.AddItem(item_no++, _TapjoyIcon, false);
        items_list.Add(-1);

		for (int i=0; i!=Store.instance.getProductsNo(); i++)
		{
			// Only products whose amount is 0 are listed, and special packs only while the whole
			// pack is not yet bought.
			if (Store.instance.getProduct(i).amount==0)
			{
				if (Store.instance.getProduct(i).specialPack)
				{
					if (!Store.instance.isWholePackBought())
					{
						Selector.AddItem(item_no++, Store.instance.getProduct(i).icon);
						items_list.Add(i);
					}
				}
				else
				{
					Selector.AddItem(item_no++, Store.instance.getProduct(i).icon);
					items_list.Add(i);
				}
			}
		}

		int itemID = (int)items_list[Selector.GetSelectedItem()];
		if (itemID>=0)
		{
		BuyButtonText.text = TSingleton<LocalizationManager>.singleton.GetText("IQ_022")+" $"+Store.instance.getProduct(itemID).price;
		}
		else
		{
		BuyButtonText.text = TSingleton<LocalizationManager>.singleton.GetText("IQ_040");	
		}
		LocalizationTextMesh.UpdateCharacterSize(BuyButtonText, new Vector2(6.14f,1.29f), 0.25f);
	}

 
	void HandleIAP(Buttons button_id)
	{
		int selected_item =  Selector.GetSelectedItem();
		if (button_id==Buttons.BuyIAP)
		{
			if (items_list[selected_item]>=0)
			{
			Store.instance.BuyItem((int)items_list[selected_item]); // itemID
			}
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
}
