/*
 * Shows the shop items that the player's points unlock in one category, chosen with category
 * buttons and remembered in PlayerPrefs. UpdateSelector refills the ShopSelector, and
 * UpdateCategoryButtons highlights the chosen category icon. While the page is active, the
 * new-item icons of categories holding items flagged new pulse. OpenInventory can take a category
 * preset by the tutorial and shows the points still needed for the next item.
 */
using UnityEngine;
using System.Collections;

public class InventoryPage : MonoBehaviour
{
    public TextMesh Points;
	public TextMesh NextItemPoints;
	public GUIIconSwitcher NextItemIcon;
    public ShopSelector Selector;

    public static int SelectedKategoria
    {
        // Persisted, so the chosen category survives between sessions; it indexes IkonkiKategori
        // directly.
        get { return PlayerPrefs.GetInt("SelectedKategoria", 0); }
        set { PlayerPrefs.SetInt("SelectedKategoria", value); }
    }
	public FastGUITextureC[] IkonkiKategori;
	public FastGUITextureC[] IkonkiKategoriNewItem;

	public GameObject NextItemFrame;
	public GameObject CheckItLaterText;

 
    Hashtable ButtonCategory = null;

    void Awake()
    {
        // Maps each category button to a category index, the same index that UpdateSelector passes
        // to isThisType.
        ButtonCategory = new Hashtable();

        ButtonCategory.Add(Buttons.KategoriaKamienie, 1);
		ButtonCategory.Add(Buttons.KategoriaWraki, 6);
        ButtonCategory.Add(Buttons.KategoriaRosliny, 2);
        ButtonCategory.Add(Buttons.KategoriaRybie, 0);
        ButtonCategory.Add(Buttons.KategoriaDriftwood, 3);
        ButtonCategory.Add(Buttons.KategoriaZegary, 5);
        ButtonCategory.Add(Buttons.KategoriaBackdrops, 4);
    }
    
    MenuPage menu_page;

 

	void OnDestroy()
	{
    }

	void Start() 
	{
        menu_page = gameObject.GetComponent<MenuPage>();

		UpdateSelector();

		UpdateCategoryButtons();
		
		UpdateFishName();
    }

    void Update() 
    {
        if (menu_page.Aktywne)
            ActiveUpdate();
    }

    private void EvLanguageChanged(LocalizationManager.ELanguageID eNewLanguage)
    {
        UpdateSelector();

		UpdateCategoryButtons();
		
		UpdateFishName();
	}

    void ActiveUpdate()
    {
		if (SaveGame.NewItem == 1)
		{
			// All new-item icons are dimmed first, so only categories holding a new item light up
			// below.
			for(int i=0;i!=IkonkiKategoriNewItem.Length;i++)
			{
			 IkonkiKategoriNewItem[i].UpdateColors(0f);
			}
			
			
			foreach (Item_Shop item in Shop.instance.Inventory)
			{
				if (SaveGame.getItemNew(item.SaveID)==1)
				{
	                for (int j=0; j!=7; j++)
	                {
	                    if (Shop.instance.isThisType(j,item))
	                    {
	                        // Pulses between 0 and 1 with a period of about 1.57 s (2π/4).
	                        IkonkiKategoriNewItem[j].UpdateColors(Mathf.Sin(Time.time*4)/2+0.5f);
	                    }
	                }
				}			
			}
		}
		else
		{
			for(int i=0;i!=IkonkiKategoriNewItem.Length;i++)
			{
			 IkonkiKategoriNewItem[i].UpdateColors(0f);
			}
		}
    }

	void HandleButton(Buttons button_id)
	{
	  // Buttons missing from the table yield null and are ignored, as is every button during the
	  // tutorial.
	  if (ButtonCategory[button_id] != null )
	  if (!Tutorial.instance.isTutorial())
		{
		 SelectedKategoria = ((int)ButtonCategory[button_id]);
		 UpdateSelector();
		 UpdateCategoryButtons();
		}
	}

    void UpdateCategoryButtons()
    {
 		for (int i=0; i!=IkonkiKategori.Length; i++)
		{
			 IkonkiKategori[i].UpdateColors(0.6f);
		}

 		IkonkiKategori[SelectedKategoria].UpdateColors(1f);
    }

    void UpdateFishName()
	{
		Points.text = string.Format(
						TSingleton<LocalizationManager>.singleton.GetText("IQ_039"),
						PlayerPrefs.GetString("Fish Name", TSingleton<LocalizationManager>.singleton.GetText("IQ_044")),
						SaveGame.Points 
						);		
	}

    void OpenInventory()
    {
        if (Tutorial.instance.selectedButton!=-1)
        {
            SelectedKategoria = Tutorial.instance.selectedButton;
            // The tutorial's preset is consumed once by resetting it to -1.
            Tutorial.instance.selectedButton = -1;
            
            
        }
			UpdateSelector();		
			UpdateCategoryButtons();
			UpdateFishName();

        Item_Shop nextItem = Shop.instance.getNextShopItem();
        if (nextItem)
        {
			NextItemIcon.IconID = 0;
			for (int j=0; j!=7; j++)
			{
				if (Shop.instance.isThisType(j,nextItem))
				{
					// The last matching type wins, and 0 stays when none matches.
					NextItemIcon.IconID = j;
				}
			}
		
			// An item that appears at 500 points, with 320 earned, shows 180.
			int req_pns = nextItem.WarunekPojawienia-SaveGame.Points;
			
			NextItemPoints.text=string.Format(TSingleton<LocalizationManager>.singleton.GetText("IQ_028"), req_pns);
        }
        else
        {
			NextItemIcon.gameObject.SetActive(false);
			NextItemPoints.text=TSingleton<LocalizationManager>.singleton.GetText("IQ_042");
        }
    }

    void UpdateSelector()
    {
        Selector.ClearSelector();
        int points = SaveGame.Points;
        int item_no=0;
        // Hidden as soon as an item is added, so it stays visible only for an empty category.
        CheckItLaterText.SetActive(true);
        for (int i=0; i!=Shop.instance.Inventory.Length; i++)
        {
            Item_Shop item = Shop.instance.Inventory[i];
            // Items appear once the points reach their WarunekPojawienia threshold.
            if (points>=item.WarunekPojawienia)
            {
                if (Shop.instance.isThisType(SelectedKategoria, item))
                    {
						Selector.AddItem(item_no, item.SaveID, item.LocalizationID);
				        CheckItLaterText.SetActive(false);
                        item_no++;
                    }
            }
        }
    }
}
