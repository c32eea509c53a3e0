/*
 * Turns left-click releases into short-lived flags that other code polls through isPogon, isHook
 * and isUciekaj. It also keeps shared lists of attraction points, hide places and dropped food.
 * Update counts releases that come within 0.2 s of each other; once a gap passes, the count picks
 * one flag, and a 0.2 s reset timer then clears all three flags. Awake registers the static
 * instance, seeds hide places and subscribes to the food events that OnDestroy unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AkcjeUzytkownika : MonoBehaviour {

	#region UTILITIES
	private List<Vector3> m_vMiejscaAtrakcyjne = new List<Vector3>();
	
	public static AkcjeUzytkownika instance;
	
	public GameObject[] DefaultMiejscaUcieczki;
	
	public void AddCiekawe(Vector3 item) {
		m_vMiejscaAtrakcyjne.Add(item);
	}
	
	public void ClearCiekawe() {
		m_vMiejscaAtrakcyjne.Clear();
	}
	
	private int puk_licznik = 0;
	private float puk_timer = 0.0f;
	private float reset_timer = 0.0f;
	
	public bool Uciekaj = false;
	private bool Pogon = false;
	private bool Hookinij = false;
	
	/// <summary>
	/// Linear scan for the closest stored point; an empty list or a closest point farther than 50
	/// units yields Vector3.zero, which serves as the no-target result.
	/// </summary>
	public Vector3 getNearestCiekawe(Vector3 my_pos)
	{
		if(m_vMiejscaAtrakcyjne.Count > 0) 
		{
			Vector3 retTarget = new Vector3(0,0,0);
			float retDist = 100000;
		
			for(int i = 0; i < m_vMiejscaAtrakcyjne.Count; i++)
			{
				Vector3 target = m_vMiejscaAtrakcyjne[i];

				float dist = Vector3.Distance(my_pos, target);
				
				if(dist < retDist) 
				{
					retTarget = target;
					retDist = dist;
				}
			}
			
			if(retDist <= 50)
				return retTarget;
		}
		
		return Vector3.zero;
	}
	
	public bool isUciekaj() {
		return Uciekaj;
	}
	
	public bool isHook() {
		return Hookinij;
	}

	public bool isPogon() {
		return Pogon;
	}
		
	void Awake() {
		// A second instance only logs; it still replaces the static reference.
		if (instance != null) {
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		}
			
		instance = this;
		
		NowyPrzemiotTimer = 0.0f;
		
		for(int i = 0; i != DefaultMiejscaUcieczki.Length; i++)
			AddKryjowke(DefaultMiejscaUcieczki[i]);
		
		Jedzenie.EventFoodLost 	         += EvFoodLost; 
		FishAI.EventFishCatchedFood  	 += EvFishCatchedFood; 
		FoodManager.EventFoodDropped 	 += EvFoodDropped; 
	}
	
	private List<GameObject> m_vMiejscaDoChowania = new List<GameObject>();
	
	public void AddKryjowke(GameObject obj) {
		m_vMiejscaDoChowania.Add(obj);
	}

	public void RemoveKryjowke(GameObject obj) {
		// Removes only the first matching entry; an object that is not in the list is ignored.
		for(int i = 0; i != m_vMiejscaDoChowania.Count; i++)
		{
			if(m_vMiejscaDoChowania[i] == obj)
			{
				m_vMiejscaDoChowania.RemoveAt(i);
				return;
			}
		}
	}
	
	public GameObject getRandomHidePlace() {
		if(m_vMiejscaDoChowania.Count > 0)
			return m_vMiejscaDoChowania[UnityEngine.Random.Range(0, m_vMiejscaDoChowania.Count)];
			
		return null;
	}
	#endregion

	public static event Action EventScaredFish;

	void Update () {
		if(reset_timer > 0){
			reset_timer -= Time.deltaTime;
			if(reset_timer <= 0) {
				Pogon = false;
				Hookinij = false;
				Uciekaj = false;
			}
		}
		
		
		// A burst resolves when 0.2 s pass with no new release: 1 release sets Pogon; 2 sets
		// Hookinij and makes the cursor point, 140 units from the camera, the only attraction
		// point; 3 sets nothing; 4 or more sets Uciekaj, raising EventScaredFish only if Uciekaj
		// was not already set.
		if(puk_timer > 0){
			puk_timer -= Time.deltaTime;
			if(puk_timer <= 0) {
				if(puk_licznik == 1) {
					//atak
					Pogon = true;
					reset_timer = 0.2f;	
				} else if(puk_licznik == 2) {
					//zachecanie
					Hookinij = true;
					
					Vector3 mouse_pos = Camera.main.ScreenToWorldPoint(new Vector3( Input.mousePosition.x, Input.mousePosition.y, 140.0f ) );
					instance.ClearCiekawe();
					instance.AddCiekawe(mouse_pos);
					
					reset_timer = 0.2f;	
				} else if(puk_licznik >= 4) {
					//straszenie
					if(!Uciekaj && EventScaredFish != null)
						EventScaredFish();
					
					Uciekaj = true;
					reset_timer = 0.2f;	
				}
				puk_licznik = 0;
			}
		}
		
		
		if(!GameMenu.instance.MenuMode)
		{
			if (Input.GetMouseButtonUp(0))
			{
				// Releases in menu mode or KarmienieMode are not counted; each counted release
				// restarts the 0.2 s window.
				if(!GameMenu.instance.KarmienieMode)
				{
					puk_licznik++;	
			
					puk_timer = 0.2f;
				}
				
			}
		}
		
		// Setting NowyPrzedmiot arms a 2 s NowyPrzemiotTimer on the next frame and clears the
		// request; nothing here counts that timer down.
		if(NowyPrzedmiot)
		{
			NowyPrzedmiot = false;
			NowyPrzemiotTimer = 2.0f;
		}
	}

	public bool NowyPrzedmiot = false;
	public float NowyPrzemiotTimer;

	private List<GameObject> m_vMiejscaJedzenia 	= new List<GameObject>();

	private void EvFoodLost( GameObject goFood )
	{
		m_vMiejscaJedzenia.Remove( goFood );
	}
	
	private void EvFishCatchedFood( GameObject goFood )
	{
		m_vMiejscaJedzenia.Remove( goFood );
		UnityEngine.Object.Destroy( goFood );
	}
	
	private void EvFoodDropped( GameObject goFood )
	{
		m_vMiejscaJedzenia.Add( goFood );
	}

	private void OnDestroy()
	{
		Jedzenie.EventFoodLost 	         -= EvFoodLost; 
		FishAI.EventFishCatchedFood  	 -= EvFishCatchedFood; 
		FoodManager.EventFoodDropped 	 -= EvFoodDropped; 
	}
}
