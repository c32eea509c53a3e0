/*
 * Keeps a menu panel's buttons in step with saved game state and shows shop popups. Update calls
 * ActiveUpdate every frame while the menu page is active, and ActiveUpdate recomputes each
 * button's visibility. onWlot decides which popup to show: the new-items popup when items are
 * queued, or else, once per component lifetime, a next-item preview delayed by 2 s. onWylot hides
 * whichever popup is showing.
 */
using UnityEngine;

public class PanelPage : MonoBehaviour 
{	
	public GameObject ShopButton;
	public FastGUITextureC NewItemMarker;
	public GameObject IAPButton;
	public GameObject	MoveButton;
	public GameObject ThemesButton;
	public GameObject FoodButton;
	public GameObject BuyFullButton;
	public GameObject CreditsButton;
	public GameObject MoveSelected;
	public GameObject FoodSelected;
	public GameObject NewItemsPopup;
	public GameObject NextItemPopup;
	public GameObject _BtnGameCenter;
	
	bool first_time;
	Item_Shop item;
	
	Item_Shop prev_item;
	
	GUIIconSwitcherForIDTQ[] food_icon;
	
	MenuPage menu_page;
	

	

	void Awake()
	{
		// Stays hidden until the first active ActiveUpdate sets it from baby mode and connection
		// state.
		_BtnGameCenter.SetActive( false );
		first_time = true;
		GameMenu.EventFeedingEnabled += EvFeedingEnabled;
	}
	void OnDestroy()
	{
		GameMenu.EventFeedingEnabled -= EvFeedingEnabled;
	}

	
	void Start ()
	{
		menu_page = gameObject.GetComponent<MenuPage>();
		food_icon = FoodButton.GetComponentsInChildren<GUIIconSwitcherForIDTQ>();
		
		FoodSelected.SetActive( false );
	}
	
	
	void Update() 
	{
		if( menu_page.Aktywne ) 
		{	
			ActiveUpdate();
		}
	}
	
	public void ActiveUpdate()
	{
		//nowe przedmioty do skrzynki
		if( (SaveGame.MoveableItem > 0) && (!SaveGame.BabyModeEnabled) ) 
		{
			MoveButton.SetActive( true );
		}
		else 
		{
			// Without movable items, or in baby mode, move mode is forced off, so the check below
			// hides MoveSelected in the same frame.
			MoveButton.SetActive( false );
			GameMenu.instance.MoveItemsMode = false;
		}
		
		//przenoszenie
		if( GameMenu.instance.MoveItemsMode )
		{
			MoveSelected.SetActive( true );
		}
		else
		{
			MoveSelected.SetActive( false );
		}
		
		
		//food
		foreach( GUIIconSwitcherForIDTQ  fi in food_icon)
		{
			fi.IconID = (int)SaveGame.FoodType;
		}
		
		//animacja sklepu
		if ( SaveGame.NewItem==1  ) 
		{
			// Pulses between 0 and 1 with a period of about 2.1 s while a new item is flagged.
			NewItemMarker.UpdateColors( Mathf.Sin( Time.time * 3.0f ) / 2 + 0.5f );
		}
		else 
		{
			NewItemMarker.UpdateColors( 0.0f );
		}
		
		//gem
		if (	(SaveGame.Points < 2) || (SaveGame.BabyModeEnabled)		)
		{
			SetBtnIAPVisible( false );
		}
		else {
			SetBtnIAPVisible( true );
		}
		
		//ZAKLADKA GLOWNA
		if ( SaveGame.SelectedTheme == 0 )
		{
			ShopButton.SetActive( true && !SaveGame.BabyModeEnabled );
			ThemesButton.SetActive( SaveGame.ThemeEnabled==1 && !SaveGame.BabyModeEnabled );
			FoodButton.SetActive( SaveGame.JedzenieSelected==1 );
			_BtnGameCenter.SetActive( !SaveGame.BabyModeEnabled && SystemManager.IsInternetConnection );
			
		}
		else {
			ShopButton.SetActive( false );
			ThemesButton.SetActive( !SaveGame.BabyModeEnabled );
			_BtnGameCenter.SetActive( !SaveGame.BabyModeEnabled && SystemManager.IsInternetConnection );
			FoodButton.SetActive( false );
		}
		
		// Runs after the theme block so that move mode overrides it: its SetActive(false) calls
		// win over the values set above.
		if( GameMenu.instance.MoveItemsMode  )
		{
			SetBtnIAPVisible( false );
			ThemesButton.SetActive( false );
			ShopButton.SetActive( false );
			CreditsButton.SetActive( false );
			_BtnGameCenter.SetActive( false );
		}
		else
		{
			CreditsButton.SetActive( true );
		}
		
		// This button is hidden on every active frame.
		BuyFullButton.SetActive( false );
		

	}
	
	void EvFeedingEnabled( bool bEnabled )
	{
		FoodSelected.SetActive( bEnabled );
	}
	
	void onWlot() 
	{		
		// Popups appear only on the default theme with baby mode off.
		if( (SaveGame.SelectedTheme != 0) || (SaveGame.BabyModeEnabled)  ) 
		{
			NextItemPopup.SetActive( false ); //chowamy popup z nastepnym przedmiotem
			NewItemsPopup.SetActive( false );
			return;
		}	
		
		//aktualizacja sklepu
			Shop.instance.UpdateNewItems(); //updated popup w skrzynce
		
		//ustawianie popupow
		bool wlotowa_aktywna = false;

		NextItemPopup.SetActive( false );
		NewItemsPopup.SetActive( false );
		
		
		// Queued new items take priority, and the next-item preview is considered only when none
		// are queued.
		if( NewItemQueue.instance.GetItemsNo() > 0 ) 
		{
			NewItemsPopup.SetActive( true );
			NewItemsPopup.GetComponent<NewItemsPopup>().Show();
			GameMenu.instance.NewItemMode = true;
			wlotowa_aktywna = true;
		}
		else
		{
			NewItemsPopup.SetActive( false );
			GameMenu.instance.NewItemMode = false;
		}
		
		//if popup active, hide next item prevew
		if( !wlotowa_aktywna )
		{	
			// first_time is cleared even when no next item exists, so the preview is tried at most
			// once while this component lives, and only at 5 points or more.
			if( first_time && (SaveGame.Points >= 5) )
			{
				item = Shop.instance.getNextShopItem();
				prev_item = Shop.instance.getPrevShopItem();
				if (item != null) 
				{
					// Invoke looks the method up by its name string, so the string must match
					// showNextItem.
					Invoke("showNextItem",2.0f);
				}
				else 
				{				
					NextItemPopup.SetActive( false );
				}
				first_time = false;
				GameMenu.instance.NewItemMode = true;
			}
			else
			{	
				NextItemPopup.SetActive( false );
			}
		}		
	}
	
	void onWylot() 
	{
		if( NextItemPopup.activeSelf )
		{
			NextItemPopup.GetComponent<NextItemPopup>().Hide();
		}
		
		if( NewItemsPopup.activeSelf )
		{
			NewItemsPopup.GetComponent<NewItemsPopup>().Hide();
		}
		
	}
	
	void showNextItem()
	{
		// The object is activated before SetItem, which then enables the popup's own update cycle.
		NextItemPopup.SetActive( true );		
		NextItemPopup.GetComponent<NextItemPopup>().SetItem( item, prev_item );		
	}
	
	
	public void SetBtnIAPVisible( bool bVisible )
	{
		// Calls SetActive only when the state differs, because ActiveUpdate calls this every
		// frame.
		if( IAPButton.activeSelf != bVisible )
		{
			IAPButton.SetActive( bVisible );
		}
	}
	
	void EvSystemReady()
	{
		// ActiveUpdate overrides this on its next active frame.
		_BtnGameCenter.SetActive( true );
	}
}
