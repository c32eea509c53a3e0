/*
 * Horizontal carousel of icons placed at multiples of dx under SelectorRoot. The root's x offset
 * eases toward a target each frame, and drags move that target. On release the target snaps to an
 * item slot, which becomes the selection. ClearSelector destroys the items and starts a slide-in
 * from offset 20. Close slides toward 12, blocks input briefly and clears after 0.1 s. On the Buy
 * Points or IAP Shop page, a short, nearly still tap on an item sends a buy request to that page
 * and switches to the panel page.
 */
using UnityEngine;
using System.Collections;

public class IAPSelector : MonoBehaviour
{
	public GameObject ItemPrefab;
	public GameObject SelectorRoot;
    public float dx;
    public Camera MenuCamera;

	public Vector3 _ItemScale = Vector3.one;

	ArrayList items;
   
	public MenuPage Page;

    float orginal_x;
    
    public float selector_x;
    public float selector_x_target;

    /// <summary>
    /// Stored as zero or negative, because items sit at positive x and the root moves left to show
    /// them; GetSelectedItem negates it.
    /// </summary>
    public int selected_item=0;

    bool  grabed;
    float grab_delta;
    Vector3 grap_point;

    Vector3 orginal_pos;
    
    private float m_fGrabTime;
    private Vector3 m_vTouchPressPos;
    
    // Items no.
    int items_no;
    /// <summary>
    /// Frame counters: scroll_delay holds the slide-in start position, and input_delay ignores
    /// input after Close.
    /// </summary>
    int scroll_delay;
    int input_delay;

    public MenuPage menu_page = null;

	void Start () 
	{
		items = new ArrayList();
        orginal_pos = SelectorRoot.transform.localPosition;
        orginal_x = orginal_pos.x;
        scroll_delay=0;
        input_delay=0;
	}

	public void AddItem(int i, Texture2D icon)
	{
	   float x = (float)i*dx;
	   
		if (ItemPrefab!=null)
		{
		    GameObject item_object = (GameObject)Instantiate(ItemPrefab);
		 
		
 			item_object.transform.parent = SelectorRoot.transform;
			item_object.transform.localScale = _ItemScale;
		 
			item_object.transform.localPosition=new Vector3(x, 0,0);
			
			// This overload always hides the no-ads badge; the other hides it only when
			// bShowNoAdsInfo is false.
			item_object.transform.FindChild("noAds").gameObject.SetActive(false);
		 
			ThemeItem item = item_object.GetComponent<ThemeItem>();
			item.UpdateIcon(icon);
            items.Add(item_object);
            // items_no counts only created items, so a null ItemPrefab leaves the selector empty.
            items_no++;
		}
	}

	public void AddItem(int i, Texture2D icon, bool bShowNoAdsInfo)
	{
	   float x = (float)i*dx;
	   
		if (ItemPrefab!=null)
		{
		    GameObject item_object = (GameObject)Instantiate(ItemPrefab);
		 
		
 			item_object.transform.parent = SelectorRoot.transform;
			item_object.transform.localScale = _ItemScale;
		 
			item_object.transform.localPosition=new Vector3(x, 0,0);
			
            if (!bShowNoAdsInfo)
            {
                item_object.transform.FindChild("noAds").gameObject.SetActive(false);
            }
		 
			ThemeItem item = item_object.GetComponent<ThemeItem>();
			item.UpdateIcon(icon);
            items.Add(item_object);
            items_no++;
		}
	}
    
	public void ClearSelector()
	{
        items_no=0;
        selector_x = 20;
        selector_x_target = 0;
        // For the next 15 active frames the root is held at offset 20, then it eases back to 0,
        // giving a slide-in.
        scroll_delay=15;
		
		for (int i=0; i!=items.Count; i++)
		{
			GameObject go = (GameObject)items[i];
			Destroy(go);
		}

		items.Clear();
		selected_item=0;
	}
      
    public void Close()
    {
        selector_x_target = 12;
        input_delay=15;
        
        // Invoke looks the method up by name, so ClearSelector must keep that name.
        Invoke("ClearSelector", 0.1f);
    }

	void Update () 
	{
        if (menu_page.Aktywne)
            ActiveUpdate();
	}

    void ActiveUpdate()
    {
        if (scroll_delay>0)
        {
            scroll_delay--;
            orginal_pos.x = orginal_x+selector_x;
            SelectorRoot.transform.localPosition = orginal_pos;
        }
        else
        {
            selector_x = Mathf.Lerp(selector_x, selector_x_target, 0.3f);
            orginal_pos.x = orginal_x+selector_x;
            SelectorRoot.transform.localPosition = orginal_pos;
        }
 
  if (input_delay>0)
  input_delay--;
  else
  {
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && collider.Raycast(MenuCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
        {
            grabed = true;
            grab_delta = 0;
            grap_point = hit.point;
            
            m_fGrabTime = Time.time;
            m_vTouchPressPos = Input.mousePosition;
        return;
        }

        RaycastHit hit2;
        if (grabed && collider.Raycast(MenuCamera.ScreenPointToRay(Input.mousePosition), out hit2, Mathf.Infinity))
        {
            Vector3 delta = grap_point - hit2.point;
            delta.y = 0;
            delta.z = 0;
            // Content moves 1.6 times as far as the pointer moves across the collider.
            selector_x_target -= delta.x*1.6f;
            // Total absolute drag distance; isGrabbed ignores drags of 0.1 or less, so a tap does
            // not hide the buy button.
            grab_delta += Mathf.Abs(delta.x);
            grap_point = hit2.point;
        }

        if (Input.GetMouseButtonUp(0))
        {
            grabed = false;
            grab_delta = 0;
            OgraniczSlidera();
            
            RaycastHit hit3;
            Ray ray = MenuCamera.ScreenPointToRay(Input.mousePosition);
            collider.Raycast(ray, out hit3, Mathf.Infinity);
                                        
            // A tap means release within 0.1 s of the press and within about 44.7 pixels (squared
            // 2000) of the press position.
            if((Time.time - m_fGrabTime) < 0.10f)
            {
                if((m_vTouchPressPos - (Vector3)Input.mousePosition).sqrMagnitude < (2000f))
                {
                    if(Page.name == "--- Buy Points")
                    {
                        BoxCollider[] buffCollider= (BoxCollider[])SelectorRoot.GetComponentsInChildren<BoxCollider>();
                        
                        for(int i=0;i<buffCollider.Length;i++)
                        {
                            if(buffCollider[i].Raycast(ray, out hit3, Mathf.Infinity))
                            {
                                FlurryWrapper.logEvent("Buy Points Btn Pressed", false);
                            
                                // HandleIAP must exist on the page object, while ClosePage may be
                                // missing without an error.
                                Page.SendMessage ("HandleIAP", Buttons.BuyIAP);
                                Page.SendMessage ("ClosePage", SendMessageOptions.DontRequireReceiver);

                                GameMenu.instance.SwithTo (GameMenu.instance.PanelPage);

                                break;
                            }
                        }
                    }
                    if(Page.name == "--- IAP Shop")
                    {
                        BoxCollider[] buffCollider= (BoxCollider[])SelectorRoot.GetComponentsInChildren<BoxCollider>();
                        
                        for(int i=0;i<buffCollider.Length;i++)
                        {
                            if(buffCollider[i].Raycast(ray, out hit3, Mathf.Infinity))
                            {
                                FlurryWrapper.logEvent("IAP Shop Icon Pressed", false);
                            
                                Page.SendMessage ("HandleIAP", Buttons.BuyIAP);
                                Page.SendMessage ("ClosePage", SendMessageOptions.DontRequireReceiver);

                                GameMenu.instance.SwithTo (GameMenu.instance.PanelPage);

                                break;
                            }
                        }
                    }
                }
            }                                                             
        }
      }
    }

    private void OgraniczSlidera()
    {
        // Rounds to a slot: with dx 2 and target -4.2, (-5.2)/2 = -2.6 truncates to -2, so the
        // target becomes -4. The clamp keeps the slot within 0..items_no-1.
        selected_item = (int)((selector_x_target-dx/2)/dx);
        selected_item = (int)-Mathf.Clamp((-selected_item),0,items_no-1);
        selector_x_target = selected_item*dx;
    }
    
    public bool isGrabbed()
    {
        if (grab_delta>0.1f)
        {
            return grabed;
        }
        else
        {
            return false;
        }
    }
    
    public int GetSelectedItem()
    {
        // Converts the stored non-positive slot into an item index for callers such as IAPPage.
        return (int)Mathf.Clamp((-selected_item),0,items_no-1);
    }
}
