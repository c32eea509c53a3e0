/*
 * Spawns owned shop items at start, handles buying, replacing and removing them, and tracks which
 * unlocks are new. Start picks theme mode when SaveGame.SelectedTheme is a valid 1-based index
 * into ThemeNames, otherwise normal mode, then runs a one-time save migration guarded by the
 * PlayerPrefs key SaveUpdated. Each spawned object gets an item_info with its type and goes into
 * m_vVisibleItems, which BuyItem and DestroyTypeInstance search to remove items, purging entries
 * whose objects are gone. On pause or when GameMenu reports quit, a notification is scheduled for
 * when points should reach the next unlock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Shop : MonoBehaviour {

	/// <summary>
	/// EventFoodBought fires on every Jedzenie purchase, owned or not; EventItemBought only after a
	/// newly bought non-Jedzenie item is spawned.
	/// </summary>
	static public event System.Action<Item_Shop> EventFoodBought;
	static public event System.Action<Item_Shop> EventItemBought;
	static public event System.Action EventEndLoadingGameItems;
	
	public Item_Shop[] Inventory;
	public Texture2D[] ThemesIcons;
	public string[]    ThemeNames;
	public Texture2D[] IAPThemesIcons;
	public GameObject Palec;

	public static Shop  	 instance ;
	public    string[]   	 groundsNames;

	List< GameObject >	     m_vVisibleItems = new List<GameObject> ();

	AudioSource m_COAudioBtnPressed;

	private void Awake()
	{
		// A second Shop only logs; the latest Awake still replaces instance.
		if( instance != null )
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this );
		instance = this;
		
		m_COAudioBtnPressed = audio;

		// Removed again in OnDestroy so the static quit event never calls into a destroyed Shop.
		GameMenu.EventApplicationQuit += SendNotificationAboutNextItem;
	}
	
	private void OnDestroy()
	{
		GameMenu.EventApplicationQuit -= SendNotificationAboutNextItem;
	}

	// Use this for initialization
	void Start () {
		SaveGame.MoveableItem = 0;
		// SelectedTheme is 1-based: 2 loads ThemeNames[1]; 0 or a value past the array falls back
		// to normal mode.
		if(SaveGame.SelectedTheme >0 && SaveGame.SelectedTheme <= ThemeNames.Length ) {
			LoadThemeGameModeItems();
			LoadThemeItems( ThemeNames[SaveGame.SelectedTheme-1] );
		}else{
			LoadNormalGameModeItems();
		}
		rescaleGround ();

		// Runs UpdateSaveToNewVersion once per device; the flag then stays 1.
		if (PlayerPrefs.GetInt ("SaveUpdated") == 0) {
			UpdateSaveToNewVersion ();
			PlayerPrefs.SetInt ("SaveUpdated", 1);
		}

		updateMoveableFlag ();
	}


	/// <summary>
	/// Widens each named ground object by 20% on x; names not found are skipped, and the scale
	/// would compound if called again.
	/// </summary>
	void rescaleGround() {
		for(int i=0;i< groundsNames.Length; i++) {
			GameObject go = GameObject.Find( groundsNames[i] );
			if(go) {
				Vector3 scale = go.transform.localScale;
				scale.x *= 1.2f;
				go.transform.localScale = scale;
			}
		}
	}


	void LoadNormalGameModeItems() {
		foreach (Item_Shop shopItem in Inventory) {
			// Jedzenie items are never spawned at load; only enabled items of other types are.
			if (SaveGame.getItemEnabled (shopItem.SaveID) == 1 &&
			    shopItem.Typ != eTypPrzedmiotu.Jedzenie) {
				GameObject prefab;
				Object obj = Resources.Load (shopItem.ResourceName);
				if( obj != null ) {
					prefab = (GameObject)Instantiate ( obj );
					prefab.BroadcastMessage ("CreatedFromSave", SendMessageOptions.DontRequireReceiver);
					prefab.BroadcastMessage ("OnCreated", shopItem.SaveID, SendMessageOptions.DontRequireReceiver);		
					prefab.BroadcastMessage ("SendItemID", shopItem.SaveID, SendMessageOptions.DontRequireReceiver);	

					// A stored OverridePos_ value replaces only x; y and z stay as in the prefab.
					if( PlayerPrefs.HasKey( "OverridePos_" + shopItem.SaveID.ToString() ) )
					{
						Vector3 v3Pos = prefab.transform.position;
						v3Pos.x = PlayerPrefs.GetFloat( "OverridePos_" + shopItem.SaveID.ToString() );
						prefab.transform.position = v3Pos;
					}

					item_info item_info = (item_info)prefab.AddComponent (typeof(item_info));
					item_info.save_id = shopItem.SaveID;
					item_info.Typ = shopItem.Typ;

					m_vVisibleItems.Add( prefab );
				}
			}
		}

		// Save id 80 also brings in Palec, as BuyItem does when that id is bought.
		if (SaveGame.getItemEnabled (80) == 1) {
			Instantiate( Palec );
		}

		// Raised after all items are spawned and listed.
		if( EventEndLoadingGameItems != null )
			EventEndLoadingGameItems();
	}

	
	void LoadThemeItems(string theme) {
		GameObject thePrefab;
		// Loaded by name from the #themes resource folder; a missing resource adds nothing.
		Object obj = Resources.Load( "#themes/" + theme );
		if( obj ) {
			thePrefab  = (GameObject)Instantiate (obj);
			thePrefab.BroadcastMessage ("CreatedFromSave", SendMessageOptions.DontRequireReceiver);
			((item_info)thePrefab.AddComponent (typeof(item_info))).Typ = eTypPrzedmiotu.Themes;
			m_vVisibleItems.Add( thePrefab );
		}
	}
	
	void LoadThemeGameModeItems() {
		// load theme items
		foreach (Item_Shop shopItem in Inventory) {
			// Theme mode spawns only enabled Ryba items, and adds Palec regardless of ownership.
			if (SaveGame.getItemEnabled (shopItem.SaveID) == 1 &&
			    shopItem.Typ == eTypPrzedmiotu.Ryba) {
				GameObject prefab;
				Object obj = Resources.Load (shopItem.ResourceName);
				if( obj != null ) {
					prefab = (GameObject)Instantiate ( obj );
					prefab.BroadcastMessage ("CreatedFromSave", SendMessageOptions.DontRequireReceiver);
					prefab.BroadcastMessage ("OnCreated", shopItem.SaveID, SendMessageOptions.DontRequireReceiver);	
					item_info item_info = (item_info)prefab.AddComponent (typeof(item_info));
					item_info.save_id = shopItem.SaveID;
					item_info.Typ = shopItem.Typ;
					m_vVisibleItems.Add( prefab );
				}
			}
		}

		// load hand
		Instantiate( Palec );

		if( EventEndLoadingGameItems != null )
			EventEndLoadingGameItems();
	}

	public void updateMoveableFlag() {

	}

	/// <summary>
	/// Owned means the SaveGame enabled flag is exactly 1.
	/// </summary>
	public bool isBought( int save_id )
	{
		if( SaveGame.getItemEnabled ( save_id ) == 1 )
			return true;

		return false;
	}
	
	/// <summary>
	/// Linear search for the first Inventory entry with that SaveID, or null.
	/// </summary>
	public Item_Shop getShopItemByID(int save_id)
	{
		foreach ( Item_Shop inv in Inventory ) 
		{
			if( inv.SaveID == save_id  )
				return inv;
		}
		
		return null;
	}
		
	/// <summary>
	/// Toggles non-Jedzenie items: an unowned one is bought and spawned, an owned selectable one is
	/// removed; Jedzenie only raises EventFoodBought. Unknown ids return before the sound plays.
	/// </summary>
	public void BuyItem (int save_id)
	{
		Item_Shop shopItem = getShopItemByID (save_id);
		if (shopItem == null)  return;

		m_COAudioBtnPressed.Play();
		
		if (shopItem.Typ == eTypPrzedmiotu.Jedzenie) {
			// Unowned Jedzenie also marks new items as seen through OnLeave.
			if(!isBought( save_id ))
				OnLeave();

			if( EventFoodBought != null )
				EventFoodBought( shopItem );

			updateMoveableFlag();
			return;
		}
		else
		{
			if( !isBought (save_id) )
			{
				// this item must not already be in the scene. do the "buy"
				DestroyTypeInstance (shopItem);
				// Earlier occupants of the same slot are gone by now; the item is marked owned and
				// the current points stored with it.
				SaveGame.setItemEnabled (shopItem.SaveID, 1);
				SaveGame.setItemBuyPoints (shopItem.SaveID, SaveGame.Points);
				GameObject prefab;
				Object obj = Resources.Load (shopItem.ResourceName);
				if( obj != null ) {
					prefab = (GameObject)Instantiate ( obj );
					item_info item_info = (item_info)prefab.AddComponent (typeof(item_info));
					item_info.save_id = shopItem.SaveID;
					item_info.Typ = shopItem.Typ;
					
					m_vVisibleItems.Add( prefab );
					
					prefab.BroadcastMessage ("StartWpadania", SendMessageOptions.DontRequireReceiver);
					prefab.BroadcastMessage ("SendItemID", shopItem.SaveID, SendMessageOptions.DontRequireReceiver);	
					prefab.BroadcastMessage ("OnCreated", save_id, SendMessageOptions.DontRequireReceiver);	
					
					// RunNewItem tells the item once, 0.1 s later, that it was bought (OnShopEventBuy).
					StartCoroutine( RunNewItem( prefab, shopItem.SaveID ) );
					OnLeave();
					
					prefab.SendMessage("PopUp", SendMessageOptions.DontRequireReceiver);

					if( shopItem.SaveID == 80 ) {
						Instantiate( Palec );
					}


					if( EventItemBought != null )
						EventItemBought( shopItem );
				}
			} 
			else if (!shopItem.isUnselectable) {

				// Walks backwards so RemoveAt never skips an entry; every visible instance with
				// this save id is sent OnShopEventSell, unlisted, disabled in the save and
				// destroyed, and null entries are dropped on the way.
				for (int i = m_vVisibleItems.Count - 1; i >= 0; i--) {
					if( m_vVisibleItems[i] != null ){					
						GameObject vItem = m_vVisibleItems[i];
						item_info vInfo = vItem.GetComponent<item_info>();
						if( shopItem.SaveID == vInfo.save_id ){
							vItem.BroadcastMessage( "OnShopEventSell", SendMessageOptions.DontRequireReceiver );
							m_vVisibleItems.RemoveAt( i );
							SaveGame.setItemEnabled( shopItem.SaveID , 0 );
							Destroy( vItem );
						}
					}else{
						m_vVisibleItems.RemoveAt(i);	
					}
				}
			}
		}
		
		updateMoveableFlag ();
	}
	
	IEnumerator RunNewItem(GameObject new_item, int save_id)
	{
		
		yield return new WaitForSeconds (0.1f);
		
		new_item.BroadcastMessage ("OnShopEventBuy", SendMessageOptions.DontRequireReceiver);
		
	}
	
	/// <summary>
	/// Driftwood and Ornament share one slot, so buying either removes visible items of both types.
	/// Only Tlo, Piasek, Ornament, Zegar and Driftwood are exclusive; other types can coexist.
	/// </summary>
	void DestroyTypeInstance (Item_Shop shopItem)
	{
		eTypPrzedmiotu tempTyp = shopItem.Typ;
		switch (shopItem.Typ) {
		case eTypPrzedmiotu.Driftwood:
			tempTyp = eTypPrzedmiotu.Ornament;
			break;
		case eTypPrzedmiotu.Ornament:
			tempTyp = eTypPrzedmiotu.Driftwood;
			break;
		}


		if (shopItem.Typ == eTypPrzedmiotu.Tlo || shopItem.Typ == eTypPrzedmiotu.Piasek || shopItem.Typ == eTypPrzedmiotu.Ornament || shopItem.Typ == eTypPrzedmiotu.Zegar || shopItem.Typ == eTypPrzedmiotu.Driftwood) {
			for (int i = m_vVisibleItems.Count - 1; i >= 0; i--) {
				if( m_vVisibleItems[i] != null ){
					GameObject vItem = m_vVisibleItems[i];
					item_info vInfo = vItem.GetComponent<item_info>();
					if( vInfo.Typ == shopItem.Typ || vInfo.Typ == tempTyp ){
						vItem.BroadcastMessage( "OnShopEventSell", SendMessageOptions.DontRequireReceiver );
						m_vVisibleItems.RemoveAt( i );
						// The replaced item is disabled in the save too, so it no longer counts as
						// owned.
						SaveGame.setItemEnabled( vInfo.save_id , 0 );
						Destroy ( vItem );
					}
				}else{
					m_vVisibleItems.RemoveAt(i);	
				}
			}
		}
	}
	
	
	/// <summary>
	/// Finds the lowest unlock threshold strictly above the current points; thresholds of 5000000
	/// or more are never chosen. Example: points 120 and thresholds 100, 150, 300 give the 150
	/// item; null once every threshold is reached.
	/// </summary>
	public Item_Shop getNextShopItem ()
	{
		Item_Shop nextShopItem = null;
		int val = 5000000;
		int curr_points = SaveGame.Points;
		for (int i=0; i != Inventory.Length; i++) {
			if (val > Inventory [i].WarunekPojawienia && Inventory [i].WarunekPojawienia > curr_points) {
				val = Inventory [i].WarunekPojawienia;
				nextShopItem = Inventory [i];
			}
		}
		
		return nextShopItem;
	}

	void OnApplicationPause( bool bPause ) {
		if (bPause) {
			SendNotificationAboutNextItem();
		}
	}

	/// <summary>
	/// Estimates the delay until points reach the next threshold by spending hunger stages in
	/// order, the rest of the happy stage, then the aggressive stage, then the depressed stage, and
	/// schedules the notification at the first stage that covers the gap.
	/// </summary>
	void SendNotificationAboutNextItem()
	{
		Item_Shop item = getNextShopItem();
		if (item != null) {			
			if( item.WarunekPojawienia > SaveGame.Points ) {
				int p = item.WarunekPojawienia - SaveGame.Points;
				int points1=0, points2=0, points3=0;
				int time = 0;
				
				if( SaveGame.HungerMinutes <= SaveGame.MAX_TIME_HUNGER_HAPPY ) {
					points1 = SaveGame.CalcPointsHappyState(SaveGame.MAX_TIME_HUNGER_HAPPY-SaveGame.HungerMinutes);
					if( points1 >= p ) {
						IDEtceteraWrapper.ScheduleNotification( SaveGame.CalcTimeHappyStateSeconds(p), "iQuarium", TSingleton<LocalizationManager>.singleton.GetText("IQ_025"), "PLAY" );
						return;
					} else {
						time += SaveGame.CalcTimeHappyStateSeconds(points1);
					}
				}
				
				if( SaveGame.HungerMinutes <= SaveGame.MAX_TIME_HUNGER_AGRESSIVE ) {
					// The clamp lifts HungerMinutes to the happy limit while still happy, so the
					// whole aggressive span counts after the happy part.
					points2 = SaveGame.CalcPointsAgressiveState( SaveGame.MAX_TIME_HUNGER_AGRESSIVE-Mathf.Clamp(SaveGame.HungerMinutes, SaveGame.MAX_TIME_HUNGER_HAPPY, SaveGame.MAX_TIME_HUNGER_AGRESSIVE));
					if( points1+points2 >= p ) {
						// Only the points still missing after the happy stage are timed in this
						// stage.
						points2 = p-points1;
						int t = time + SaveGame.CalcTimeAgressiveStateSeconds(points2);
						IDEtceteraWrapper.ScheduleNotification( t, "iQuarium", TSingleton<LocalizationManager>.singleton.GetText("IQ_025"), "PLAY" );
						return;
					} else {
						time += SaveGame.CalcTimeAgressiveStateSeconds(points2);
					}
				}
				
				// Whatever the earlier stages could not supply is earned in the depressed stage,
				// with no upper limit.
				points3 = p - points1 - points2;
				
				time += SaveGame.CalcTimeDepressedStateSeconds(points3);
				
				IDEtceteraWrapper.ScheduleNotification( time, "iQuarium", TSingleton<LocalizationManager>.singleton.GetText("IQ_025"), "PLAY" );
			} 
		}			
	}
	
	/// <summary>
	/// Finds the highest threshold below the next item's threshold; a threshold of 0 never
	/// qualifies. With the example above it returns the 100 item; null when there is no next item.
	/// </summary>
	public Item_Shop getPrevShopItem ()
	{
		Item_Shop nextShopItem = getNextShopItem ();
		Item_Shop prevShopItem = null;
		if (nextShopItem) {
			int val = nextShopItem.WarunekPojawienia;
			int result = 0;
			for (int i=0; i != Inventory.Length; i++) {
				if (val > Inventory [i].WarunekPojawienia && Inventory [i].WarunekPojawienia > result) {
					result = Inventory [i].WarunekPojawienia;
					prevShopItem = Inventory [i];
				}
			}
		}
		
		return prevShopItem;
	}
			
	/// <summary>
	/// New marks: 0 not yet reached, 1 reached but unseen, 2 seen. Reached items move from 0 to 1
	/// and are queued once; NewItem ends as 1 if any item is at 1.
	/// </summary>
	public void UpdateNewItems()
	{
		SaveGame.NewItem = 0;
		
		foreach (Item_Shop item in Inventory) {
			if (SaveGame.getItemNew (item.SaveID) == 0 && 
			    SaveGame.Points >= item.WarunekPojawienia) {
				
				SaveGame.setItemNew (item.SaveID, 1);

				NewItemQueue.instance.AddItem(item);
			}
			
			if (SaveGame.getItemNew (item.SaveID) == 1) {
				SaveGame.NewItem = 1;
			}
		}
	}

	/// <summary>
	/// Items a save with points has already reached are marked seen (2) so they are not announced;
	/// a save with zero points is left alone.
	/// </summary>
	void UpdateSaveToNewVersion () {
		foreach (Item_Shop item in Inventory) {
			if (SaveGame.getItemNew (item.SaveID) == 0 && 
			    SaveGame.Points >= item.WarunekPojawienia &&
			    SaveGame.Points > 0) {
			
				SaveGame.setItemNew (item.SaveID, 2);
			}
		}
	}
	
	public void OnLeave()
	{
		// Every unseen new item becomes seen, then the NewItem flag is cleared.
		foreach (Item_Shop item in Inventory) {
			if (SaveGame.getItemNew (item.SaveID) == 1) {
				SaveGame.setItemNew (item.SaveID, 2);
			}
		}
		
		SaveGame.NewItem = 0;
	}
	

	/// <summary>
	/// Maps category numbers 0 to 6 to item types; any other number, or a type outside the
	/// category, gives false.
	/// </summary>
	public bool isThisType(int typ, Item_Shop item)
	{
		if (typ == 4 && item.Typ == eTypPrzedmiotu.Tlo)	return true;
		if (typ == 1 && (item.Typ == eTypPrzedmiotu.Kamien || item.Typ == eTypPrzedmiotu.Piasek ))	return true;
		if (typ == 0 && ( 	item.Typ == eTypPrzedmiotu.Akwarium ||
		                     item.Typ == eTypPrzedmiotu.Babelki || 
		                     item.Typ == eTypPrzedmiotu.Jedzenie || 
		                     item.Typ == eTypPrzedmiotu.Ryba ||
							 item.Typ == eTypPrzedmiotu.Themes)
		   )	return true;
		if (typ == 5 && (item.Typ == eTypPrzedmiotu.Zegar))	return true;
		if (typ == 2 && (item.Typ == eTypPrzedmiotu.Roslina))return true;	
		if (typ == 3 && (item.Typ == eTypPrzedmiotu.Driftwood))	return true;
		if (typ == 6 && (item.Typ == eTypPrzedmiotu.Ornament))	return true;
		return false;
	}

	/// <summary>
	/// Calls are compiled out unless the DEBUG_SHOP symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG_SHOP")]
	void Log( string strMessage )
	{
		Debug.Log("Shop -> " + strMessage);
	}
}
