using UnityEngine;

public enum eTypPrzedmiotu {
	Akwarium,
	Babelki,
	Jedzenie,
	Ryba,
	Themes,
	Kamien,
	Piasek,
	Roslina,
	Driftwood,
	Tlo,
	Zegar,
	Ornament
}

/// <summary>
/// Unity keeps these public fields in scenes and prefabs. Renaming one drops its stored values.
/// </summary>
public class Item_Shop : MonoBehaviour {
	public int SaveID;
	public string Nazwa;
	public string LocalizationID;
	//dekoracyjne:
	public int WarunekPojawienia;
	
	// Wersja 5 - Dodano wsparcie dla przedmiotow niezaznaczalnych
	public bool isUnselectable;	
	// Wersja 8 - Dodano wsparcie dla przedmiotow z wersji DEMO.
	public bool isDemoVersion;
	/// <summary>
	/// This is a UnityEngine.Object because the file imports UnityEngine and not System.
	/// </summary>
	public Object sourceAsset;
	
	public bool skyforce;
	
	// Wersja 12.0.0 - Zastapienie miingowania przedmiotow z kategorii ExtraMenu->x na podzaial enumem
	public eTypPrzedmiotu Typ;
	
	// Wersja 13.0.0 - laczenie przedmiotow, ktore posiadaja 2+ kolorki
	public string ResourceName;
	
	private int m_bCreated;
}
