/*
 * Tags a menu page with its MenuState and an active flag that page scripts check before updating.
 */
using UnityEngine;

public enum MenuState
{
	Standby,
	Panel,
	Inventory,
	Options,
	Credits,
	News,
	ThemeSelector,
	IAP,
	Help,
	PhotoShoot,
	DemoPage,
	BuyPoints,
	Exit
}

public class MenuPage : MonoBehaviour
{ 
	public MenuState IdentyfikatorMenu; // identyfikacja strony tej
	public bool Aktywne;
}
