/*
 * Runs a vertically scrolled shop list. AddItem spawns entries below SelectorRoot, dragging on
 * this object's collider moves a target offset that the root eases toward, and a short tap on an
 * entry buys it. Start must run before AddItem or ClearSelector, because it creates the list and
 * records the root's original position.
 */
using UnityEngine;
using System.Collections;

public class ShopSelector : MonoBehaviour 
{
    public GameObject ItemPrefab;
	public GameObject SelectorRoot;
	public float dy;
	
	public Camera MenuCamera;
	private ArrayList items;
	private float orginal_y;
	
	public  float selector_y;
	public  float selector_y_target;
	
	
	bool grabed;
	Vector3 grap_point;
	
	Vector3 orginal_pos;
	
	int items_no;
	
	int delay;
	float grab_delta;
	
	public MenuPage menu_page;

    void Start()
    {
        items = new ArrayList();
        orginal_pos = SelectorRoot.transform.localPosition;
        orginal_y = orginal_pos.y;
    }
	
	public void AddItem(int i, int save_id, string nazwa)
    {     
        // Entries stack downward, so index 3 with dy 1.2 sits at -3.6.
        float y = -i * dy;

        if (ItemPrefab!=null) 
		{
            GameObject item = (GameObject)Instantiate(ItemPrefab);
			item.transform.parent = SelectorRoot.transform;
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = new Vector3(0, y, 0);
			
			ShopItem item_script = item.GetComponent<ShopItem>();
			item_script.save_id = save_id;
			item_script.SetTextAndUpdateCharacterSize( TSingleton<LocalizationManager>.singleton.GetText( nazwa ) );
			
			items.Add(item);
			items_no++;
		}
	}
	
	public void ClearSelector()
	{
	    items_no = 0;
        // Starting 20 below the target makes the list slide in after a 10-frame pause.
        selector_y = -20;
        selector_y_target = 0;
		
		orginal_pos.y = orginal_y + selector_y;
		SelectorRoot.transform.localPosition = orginal_pos;
		
        delay = 10; 

        for(int i=0; i!=items.Count; i++)
        {
            GameObject item = (GameObject)items[i];            
            Destroy(item);
        }    
        items.Clear();
    }
	
	void Update()
    {	
		if( menu_page.Aktywne ) 
		{
			ActiveUpdate();
		}
	}
	
	void ActiveUpdate()
    {	
		if(delay>0) 
		{
			delay--;
			return;
		}

        // Moves 30% of the remaining gap each frame.
        selector_y =   Mathf.Lerp(selector_y, selector_y_target, 0.3f);
		
		orginal_pos.y = orginal_y + selector_y;
		SelectorRoot.transform.localPosition = orginal_pos;

        if ( Input.GetMouseButtonDown(0) )
		{
			grab_delta = 0;
		    RaycastHit hit;  
		    if( collider.Raycast( MenuCamera.ScreenPointToRay( Input.mousePosition ), out hit, Mathf.Infinity )) 
			{
				grabed = true;
				grap_point = hit.point;
				// Returning here skips the drag step on the frame of the grab.
				return;
			}
		}
		
		RaycastHit hit2;	
		if (grabed && collider.Raycast(MenuCamera.ScreenPointToRay(Input.mousePosition), out hit2, Mathf.Infinity))	
		{
			Vector3 delta = grap_point - hit2.point;
			delta.x = 0;delta.z = 0;
			
			// Subtracting the current point from the grab point makes the list follow the pointer,
			// so moving up 0.2 raises the target by 0.2. grab_delta sums the travel to tell taps
			// from drags.
			selector_y_target -= delta.y;
			
			grab_delta += Mathf.Abs(delta.y);
			grap_point = hit2.point;
		}
		
		if (Input.GetMouseButtonUp(0))
		{
		   // Less than 0.6 units of total travel counts as a tap; every entry under the pointer is
		   // bought and all icons are refreshed.
		   if ( (grabed) && (grab_delta<0.6f) ) 
		   {
			   for(int i=0; i!=items.Count; i++)
			   {
			   		GameObject item = (GameObject)items[i];
					                    	
					RaycastHit hit3;
					if( item.collider.Raycast( MenuCamera.ScreenPointToRay(Input.mousePosition), out hit3, Mathf.Infinity ) )
					{
						ShopItem shop_item = item.GetComponent<ShopItem>();
						Shop.instance.BuyItem(shop_item.save_id);	
						SelectorRoot.BroadcastMessage("UpdateIcon",SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			grabed = false;
			OgraniczSlidera();			
		}
	}
	
	void OgraniczSlidera() 
	{
		// Up to five entries stay pinned at 0, while 8 entries with dy 1.2 allow a target from 0
		// to 3.6.
		if (items_no<=5) 
		{
			selector_y_target = 0;
		}
		else 
		{
			float max_selector_y_target;			
			max_selector_y_target = (items_no-5) * dy;
			
			if (selector_y_target > max_selector_y_target) selector_y_target = max_selector_y_target;
			if (selector_y_target < 0) selector_y_target = 0;
		}
	}
}
