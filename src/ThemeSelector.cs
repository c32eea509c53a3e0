/*
 * Horizontal theme carousel. AddItem lays item i at i*dx under SelectorRoot, and each frame while
 * the page is active the root eases toward selector_x_target. Dragging across this object's
 * collider shifts that target, and releasing snaps it to the nearest item. A quick tap on an item,
 * if the points rule allows, sends SelectTheme and CloseThemes to ThemesPage and switches to the
 * loading page. ThemesPage reads the snapped choice through GetSelectedThemeID and isGrabbed.
 */
using UnityEngine;
using System.Collections;
using System;
using P31RestKit;

public class ThemeSelector : MonoBehaviour {
	public GameObject ItemPrefab;
	public GameObject SelectorRoot;
	public float dx;
	public Camera MenuCamera;
	private ArrayList items;
	private float orginal_x;
	
	public float selector_x;
	public float selector_x_target;
	
	public int selected_item;
	public MenuPage ThemesPage;
	
	private bool grabed;
	private float grab_delta;
	private Vector3 grap_point;
	private Vector3 orginal_pos;
	private float m_fGrabTime;
	private Vector3 m_vTouchPressPos;
	
	private int items_no;
	private int scroll_delay;
	
	private int input_delay;
	
	public MenuPage menu_page;
	
	
	// Use this for initialization
	void Start () {
		items = new ArrayList();
		orginal_pos = SelectorRoot.transform.localPosition;
		orginal_x = orginal_pos.x; 
		selected_item = 0;
		scroll_delay = 0;
		input_delay = 0;
	}
	
	public void AddItem(int i, int id, Texture2D icon)
	{
		float x = i * dx;
		if(ItemPrefab != null)
		{
			GameObject obj = (GameObject)Instantiate(ItemPrefab);
			obj.transform.parent = SelectorRoot.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(x, 0, 0);
			ThemeItem script = (ThemeItem)obj.GetComponent(typeof(ThemeItem));
			script.UpdateIcon(icon);
			script.UpdateID(id);
			items.Add(obj);
			items_no++;
			OgraniczSlidera();
		}
		
	}
	
	public void ClearSelector()
	{
		items_no = 0;
		// After clearing, the root holds 20 units right of its start for 15 frames before easing
		// toward the target.
		selector_x = 20;
		selector_x_target = -SaveGame.SelectedTheme * dx;
		scroll_delay = 15;
		for(int i = 0; i != items.Count; i++)
		{
			GameObject obj = (GameObject)items[i];
			Destroy(obj);
		}
		items.Clear();
		OgraniczSlidera();
		selected_item = -1;
	}
	
	public void Close()
	{
		// Slides the row off to the right, blocks input for 15 frames and clears the items a tenth
		// of a second later.
		selector_x_target = 12;
		input_delay = 15;
		Invoke("ClearSelector", 0.1f);
	}
	
	// Update is called once per frame
	void Update () {
		if(menu_page.Aktywne)
			ActiveUpdate();
	}
	
	void ActiveUpdate () {
		// The root is pinned at selector_x while the delay lasts; afterwards it closes 30% of the
		// remaining gap to the target each frame.
		if(scroll_delay > 0)
		{
			scroll_delay--;
			orginal_pos.x = orginal_x + selector_x;
			SelectorRoot.transform.localPosition = orginal_pos;
		}
		else
		{
			selector_x = Mathf.Lerp(selector_x, selector_x_target, 0.3f);
			orginal_pos.x = orginal_x + selector_x;
			SelectorRoot.transform.localPosition = orginal_pos;
		}
		if(input_delay > 0)
		{
			input_delay--;
			return;
		}
		if(Input.GetMouseButtonDown(0))
		{
			
			RaycastHit hit;
			if(collider.Raycast(MenuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
			{
				grabed = true;
				grab_delta = 0;
				grap_point = hit.point;
				m_fGrabTime = Time.time;
				m_vTouchPressPos = Input.mousePosition;
				return;
			}
		}
		RaycastHit hit2;
		if(grabed)
		{
			if(collider.Raycast(MenuCamera.ScreenPointToRay(Input.mousePosition), out hit2, Mathf.Infinity))
			{
				// Only horizontal motion between the previous and current hit counts. The 1.6
				// factor moves the row farther than the pointer, and grab_delta sums the distance
				// so that isGrabbed ignores tiny jitter.
				Vector3 vec = grap_point - hit2.point;
				vec.y = 0;
				vec.z = 0;
				selector_x_target -= vec.x * 1.6f;
				grab_delta += Mathf.Abs(vec.x);
				grap_point = hit2.point;
			}
		}
		if(Input.GetMouseButtonUp(0))
		{
			grabed = false;
			OgraniczSlidera();
			RaycastHit hit;
			Ray ray = MenuCamera.ScreenPointToRay(Input.mousePosition);
			collider.Raycast(ray, out hit, Mathf.Infinity);
			
			// A tap is a release within 0.1 s of the press that moved less than about 45 pixels
			// (squared distance 2000).
			if(Time.time - m_fGrabTime < 0.1f)
			{
				if((m_vTouchPressPos - Input.mousePosition).sqrMagnitude < 2000.0f)
				{
					BoxCollider[] colliders = SelectorRoot.GetComponentsInChildren<BoxCollider>();
					for(int i =0; i < colliders.Length; i++)
					{
						if(colliders[i].Raycast(ray, out hit, Mathf.Infinity))
						{
							bool okey = true;
							// The points rule looks at the snapped index, not at the tapped
							// collider: positions 1, 2 and 3 need 3000, 5000 and 9000 points.
							if(selected_item == 1){
								if(SaveGame.Points < 3000)
									okey = false;
							}
							if(selected_item == 2){
								if(SaveGame.Points < 5000)
									okey = false;
							}
							if(selected_item == 3){
								if(SaveGame.Points < 9000)
									okey = false;
							}
							if(okey)
							{
								ThemesPage.SendMessage("SelectTheme", SendMessageOptions.DontRequireReceiver);
								ThemesPage.SendMessage("CloseThemes", SendMessageOptions.DontRequireReceiver);
								GameMenu.instance.SwithTo(GameMenu.instance.LoadingPage);
							}
							break;
						}
					}
				}
			}
				
		}
		
	}
	
	/// <summary>
	/// Snaps the target to the nearest item. With dx 10 and target -23, (-23-5)/10 = -2.8 truncates
	/// to -2, which gives item 2 and target -20; the index is clamped to 0..items_no-1.
	/// </summary>
	void OgraniczSlidera(){
		selected_item = (int)((selector_x_target - dx/2) / dx);
		selected_item = Mathf.Clamp(-selected_item, 0, items_no - 1);
		selector_x_target = -selected_item * dx;
	}
	
	public int GetSelectedThemeID()
	{
		// Returns -1 when the row is empty or nothing is selected, as after ClearSelector.
		if(items.Count == 0 || selected_item < 0 || selected_item > items.Count)
			return -1;
		GameObject obj = (GameObject)items[selected_item];
		ThemeItem script = (ThemeItem)obj.GetComponent(typeof(ThemeItem));
		return script.id;
	}
	
	public bool isGrabbed()
	{
		if(grab_delta > 0.1f)
			return grabed;
		else
			return false;
	}
}
