/*
 * Sets SaveGame.GUIClock to 1 when bought or rebuilt from a save, and to 0 when sold.
 */
using UnityEngine;

public class GuiClock : MonoBehaviour {

	void OnShopEventBuy () {
		SaveGame.GUIClock = 1;
	}
	
	void CreatedFromSave () {
		SaveGame.GUIClock = 1;
	}
	
	void OnShopEventSell () {
		SaveGame.GUIClock = 0;
	} 
}
