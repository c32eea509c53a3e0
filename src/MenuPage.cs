using UnityEngine;

public class MenuPage : MonoBehaviour
{ 
	public MenuState IdentyfikatorMenu; // identyfikacja strony tej
	/// <summary>
	/// Pages run their ActiveUpdate only while this flag is set.
	/// </summary>
	public bool Aktywne;
}
