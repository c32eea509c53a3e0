/*
 * Drops food where the player taps, and tracks which food type is selected through shop purchases.
 * The component starts disabled and is switched on and off by the menu's feeding event. Each
 * enabled frame ignores input over layer-11 GUI objects, and a click spawns the prefab for
 * SaveGame.FoodType and raises EventFoodDropped with the new object. A shop purchase toggles the
 * item's saved enabled flag and switches the current food type.
 */
using System;
using UnityEngine;

public class FoodManager : MonoBehaviour
{
	public GameObject _FoodOrange;
	public Item_Shop _ShopItemFoodOrange;
	public GameObject _FoodBlue;
	public Item_Shop _ShopItemFoodBlue;
	public GameObject _FoodCitron;
	public Item_Shop _ShopItemFoodCitron;
	public GameObject _FoodAfrodyzjak;
	public Item_Shop _ShopItemFoodAfrodyzjak;
	public AudioSource _AudioDropFood;

	/// <summary>
	/// Raised with each spawned food object after it is placed and named.
	/// </summary>
	public static event Action<GameObject> EventFoodDropped;

	void Awake()
	{
		Shop.EventFoodBought += EvFoodBought;
		GameMenu.EventFeedingEnabled += EvFeedingEnabled;
	}
	
	void OnDestroy()
	{
		Shop.EventFoodBought -= EvFoodBought;
		GameMenu.EventFeedingEnabled -= EvFeedingEnabled;
	}

	// Use this for initialization
	void Start ()
	{
		// Only in theme 0 can a food be marked selected, and only if its item is flagged in the
		// save; other themes always start with nothing selected.
		if (SaveGame.SelectedTheme == 0)
		{
			SaveGame.JedzenieSelected = isBought(GetSaveID(SaveGame.FoodType)) ? 1: 0;
		} else
		{
			SaveGame.JedzenieSelected = 0;
		}
		// Stays off until GameMenu raises EventFeedingEnabled(true), so no clicks spawn food
		// before that.
		enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The mask 1 << 11 (2048) tests only layer 11; any hit means the tap is on a GUI element,
		// so no food is dropped.
		RaycastHit[] arrHits = Physics.RaycastAll(GameMenu.instance.GUICamera.ScreenPointToRay(Input.mousePosition), Mathf.Infinity, 1 << 11);
		if (arrHits.Length > 0)
			return;
		
		if (Input.GetMouseButtonDown(0))
		{
			// Wykryto kliknięcie na ekranie...

			GameObject goFoodPrefab = null;

			switch (SaveGame.FoodType)
			{
				case Jedzenie.EFoodType.Orange:
					goFoodPrefab = _FoodOrange;
					break;
				case Jedzenie.EFoodType.Blue:
					goFoodPrefab = _FoodBlue;
					break;
				case Jedzenie.EFoodType.Citron:
					goFoodPrefab = _FoodCitron;
					break;
				case Jedzenie.EFoodType.Aphrodisiac:
					goFoodPrefab = _FoodAfrodyzjak;
					break;
				default:
					Debug.LogError("TRZEBA UZUPELNIC SWITCH !!!!!!!!!!!!!");
					break;
			}

			if(goFoodPrefab != null)
			{
				GameObject goFood = (GameObject)GameObject.Instantiate(goFoodPrefab);
				// The screen point is projected 160 to 200 units in front of the main camera, so
				// each piece lands at a random depth.
				goFood.transform.position = Camera.main.ScreenToWorldPoint(new Vector3 (Input.mousePosition.x, Input.mousePosition.y, UnityEngine.Random.Range(160f, 200f)));
				// Integer Random.Range excludes its maximum, so the suffix runs 0 to 99 and names
				// can repeat.
				goFood.name = "Jedzenie" + UnityEngine.Random.Range(0,100).ToString();
				// Stop before Play restarts the drop sound from the beginning even if it is still
				// playing.
				_AudioDropFood.Stop();
				_AudioDropFood.Play();
				if (EventFoodDropped != null)
					EventFoodDropped(goFood);
			}
		}
	}


	void EvFeedingEnabled(bool bEnabled)
	{
		enabled = bEnabled;
	}
	/// <summary>
	/// Acts as a toggle: an unflagged item becomes the current food type and is flagged 1 while the
	/// previous type's item is cleared, and an item already flagged is cleared and deselected.
	/// </summary>
	private void EvFoodBought(Item_Shop coItemShop)
	{
		if(!isBought(coItemShop.SaveID))
		{
			SaveGame.JedzenieSelected = 1;
			// Clears the previously current food type's item before FoodType is changed below.
			SaveGame.setItemEnabled(GetSaveID(SaveGame.FoodType), 0);

			switch(coItemShop.ResourceName)
			{
				case "Food_Blue":
					SaveGame.FoodType = Jedzenie.EFoodType.Blue;
					break;
				case "Food_Citron":
					SaveGame.FoodType = Jedzenie.EFoodType.Citron;
					break;
				case "Food_Orange":
					SaveGame.FoodType = Jedzenie.EFoodType.Orange;
					break;
				case "Food_Aphrodisiac":
					SaveGame.FoodType = Jedzenie.EFoodType.Aphrodisiac;
					break;
				default:
					Debug.LogError("Uzupelnic Switch !!!");
					break;
			}	

			SaveGame.setItemEnabled( coItemShop.SaveID, 1 );
		} else
		{
			SaveGame.JedzenieSelected = 0;
			SaveGame.setItemEnabled( coItemShop.SaveID, 0 );
		}
	}

	private int GetSaveID(Jedzenie.EFoodType eFoodType)
	{
		switch(SaveGame.FoodType)
		{
			case Jedzenie.EFoodType.Blue:
				return _ShopItemFoodBlue.SaveID;
			case Jedzenie.EFoodType.Citron:
				return _ShopItemFoodCitron.SaveID;
			case Jedzenie.EFoodType.Orange:
				return _ShopItemFoodOrange.SaveID;
			case Jedzenie.EFoodType.Aphrodisiac:
				return _ShopItemFoodAfrodyzjak.SaveID;
			default:
				Debug.LogError("Uzupelnic Switch !!!");
				return -1;
		}
	}
	
	/// <summary>
	/// True only when the stored value for save_id is exactly 1.
	/// </summary>
	public bool  isBought(int save_id)
	{
		if (SaveGame.getItemEnabled(save_id)==1)
			return true;
		else
			return false;
	}

}
