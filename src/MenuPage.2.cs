using UnityEngine;
using System.Collections;
using System;
using P31RestKit;

public class ThemeItem : MonoBehaviour {
	public GameObject ThemeIcon;
	public int id;
	
	void Start () {
	}
	
	public void UpdateIcon(Texture2D icon)
	{
		ThemeIcon.renderer.material.SetTexture("_MainTex", icon);
	}
	
	public void UpdateID(int new_id)
	{
		id = new_id;
	}
}

/// <summary>
/// Horizontal theme carousel; items sit dx apart and the root slides so the selected one is centred
/// at selector_x_target = -selected_item * dx.
/// </summary>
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
	
	/// <summary>
	/// i is the slot position, id the theme id; they differ once purchased themes are skipped, so
	/// lookups go by id, not slot.
	/// </summary>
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
			// Re-snap after each add, since items_no bounds the clamp and was smaller before this
			// item.
			OgraniczSlidera();
		}
		
	}
	
	public void ClearSelector()
	{
		items_no = 0;
		// Start offset so the list slides in from the side to the selected theme once scroll_delay
		// runs out.
		selector_x = 20;
		selector_x_target = -SaveGame.SelectedTheme * dx;
		scroll_delay = 15;
		// Uses != against Count, so items must not change while destroying; Clear follows the
		// loop.
		for(int i = 0; i != items.Count; i++)
		{
			GameObject obj = (GameObject)items[i];
			Destroy(obj);
		}
		items.Clear();
		OgraniczSlidera();
		// -1 marks no selection, which GetSelectedThemeID turns into -1 until the next snap.
		selected_item = -1;
	}
	
	public void Close()
	{
		// Slides away before the 0.1 s delayed ClearSelector; input_delay blocks taps for 15
		// frames meanwhile.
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
		// While scroll_delay counts down the root is held at selector_x without easing.
		if(scroll_delay > 0)
		{
			scroll_delay--;
			orginal_pos.x = orginal_x + selector_x;
			SelectorRoot.transform.localPosition = orginal_pos;
		}
		else
		{
			// Eases 30% of the remaining gap per frame, so speed depends on frame rate.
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
				// Return so the press frame does not also count as a drag.
				return;
			}
		}
		RaycastHit hit2;
		if(grabed)
		{
			if(collider.Raycast(MenuCamera.ScreenPointToRay(Input.mousePosition), out hit2, Mathf.Infinity))
			{
				Vector3 vec = grap_point - hit2.point;
				vec.y = 0;
				vec.z = 0;
				// Drag is amplified 1.6x; with dx = 10, a 5-unit drag moves the target 8 units,
				// nearly one item.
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
			
			// Only a press shorter than 0.1 s that moved under sqrt(2000) ≈ 45 pixels counts as a
			// tap.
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
							// Point thresholds per slot must match those in
							// ThemesPage.ActiveUpdate, which shows the matching hint.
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
	/// Snaps the target to the nearest item index. Example with dx = 10, target -23: (-23 - 5) / 10
	/// = -2.8, truncated to -2, index 2, target -20.
	/// </summary>
	void OgraniczSlidera(){
		selected_item = (int)((selector_x_target - dx/2) / dx);
		// With no items the upper bound is -1, and the clamp result stays within it, so selection
		// becomes -1.
		selected_item = Mathf.Clamp(-selected_item, 0, items_no - 1);
		selector_x_target = -selected_item * dx;
	}
	
	public int GetSelectedThemeID()
	{
		if(items.Count == 0 || selected_item < 0 || selected_item > items.Count)
			return -1;
		GameObject obj = (GameObject)items[selected_item];
		ThemeItem script = (ThemeItem)obj.GetComponent(typeof(ThemeItem));
		return script.id;
	}
	
	public bool isGrabbed()
	{
		// A drag only counts once the hit point has travelled more than 0.1 units, so simple taps
		// keep the buttons shown.
		if(grab_delta > 0.1f)
			return grabed;
		else
			return false;
	}
}

public class StandbyPage : MonoBehaviour {
	public TextMesh StandbyText;
	public GameObject InventoryButton;
	public GameObject ExitButton;
	public GameObject Logo;
	public string[] WelcomeTexts1;
	public string[] WelcomeTexts2;
	public GameObject GUIClock;
	public GameObjectAPI _FoodIcon;
	private MenuPage menu_page;
	
	// Use this for initialization
	void Start () {
		menu_page = gameObject.GetComponent<MenuPage>();
		ShowText(false);
		_FoodIcon.hide();
	}
	
	// Update is called once per frame
	void Update () {
			if(menu_page.Aktywne)
				ActiveUpdate();
		
	}
	void ActiveUpdate()
	{
		if(!Tutorial.instance.isTutorial()){
			Logo.gameObject.SetActive(false);
		}
		
		if(SaveGame.GUIClock == 0)
			GUIClock.SetActive(false);
		else
			GUIClock.SetActive(true);
	}
	
	/// <summary>
	/// Rewelcome1 and Rewelcome2 are called only by name from elsewhere; an empty text array would
	/// throw on indexing.
	/// </summary>
	void Rewelcome1()
	{
		if(!Tutorial.instance.isTutorial())
		{
			int index = UnityEngine.Random.Range(0, WelcomeTexts1.Length);
			StandbyText.text = WrapTxt(WelcomeTexts1[index], 40);
		}
	}
	void Rewelcome2()
	{
		if(!Tutorial.instance.isTutorial())
		{
			int index = UnityEngine.Random.Range(0, WelcomeTexts2.Length);
			StandbyText.text = WrapTxt(WelcomeTexts2[index], 40);
		}
	}
	
	void ShowText(bool flag)
	{
		StandbyText.gameObject.SetActive(flag);
	}
	
	/// <summary>
	/// Wraps at width characters, preferring the last break character; a line with none is cut hard
	/// at width.
	/// </summary>
	string WrapTxt(string text, int width)
	{
		int stringLength = text.Length;          // length of the text

		int pos = 0,                                    // position of the cursor within the text
		    start = 0, 
			space = 0,                        // last encountered space
			count = 0;                               // number of characters since the last space or beginning of line

		string currentCharacter; // current character
		string formattedText = string.Empty;

		string wordBreaks = " ;:\n\t,.-()@#&?"; // characters where text can be wrapped

		string linebreaks = " \n\t"; // characters where we remove the wordBreak - i.e. space can be removed
		
		bool carry = false;

		while (pos < stringLength)
		{
			currentCharacter = text.Substring(pos, 1);
			pos++;
			count++;

			// set space to the current pos if character is a wordBreak
			if (wordBreaks.IndexOf(currentCharacter) >= 0) 
			{ 
				space = pos;
				
				if (linebreaks.IndexOf(currentCharacter) >= 0)
				{
					// carry marks that the break was whitespace, which is then dropped instead of
					// kept at the line end.
					carry = true;
				}
				else
				{
					carry = false;
				}
			}

			// has number of characters since last space or newline exceeded our max width?
			if (count > width)
			{
				// Without a break in this line, cut one character short so the line holds exactly
				// width characters.
				if (space <= start) { space = pos - 1; } // if no space encountered during this line, break where we are

				// if there is already information in formattedText, append a new line
				if (formattedText.Length > 0) { formattedText += "\n"; }

				if(carry)
				{
					formattedText += text.Substring(start, space - start - 1);
				}
				else
				{
					formattedText += text.Substring(start, space - start);
				}
				
				// Rescans from the break, so characters after it are counted again on the next
				// line.
				pos = space; // start building the next line at the last space encountered
				start = pos;
				count = 0;   
				carry = false;
			}

		}
		
		// Pozostały tekst
		
		if( start < pos )
		{
			if(space <= start) {space = pos;}
			
			if (formattedText.Length > 0) { formattedText += "\n"; }
			
			formattedText += text.Substring(start, pos - start);
		}
		
		return formattedText;
	}
}

/// <summary>
/// Shows Select or a points hint for the centred theme, refreshing only after a drag or opening.
/// </summary>
public class ThemesPage : MonoBehaviour {
	public GameObject SelectButton;
	public GameObject MorePoints;
	public ThemeSelector Selector;
	
	
	private TextMesh more_points_text;
	
	private bool update_gui;

	private MenuPage menu_page;
	// Use this for initialization
	void Start () {
		menu_page = gameObject.GetComponent<MenuPage>();
		
		more_points_text = MorePoints.GetComponentInChildren<TextMesh>();
		if(! more_points_text ) 	Debug.LogError("nie ma text mesha w dialogu themesow");
		
		MorePoints.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if(menu_page.Aktywne)
			ActiveUpdate();
	}
	void ActiveUpdate () {
		if(Selector.isGrabbed())
		{
			if(SelectButton.activeSelf)
				SelectButton.SetActive(false);
			if(MorePoints.activeSelf)
				MorePoints.SetActive(false);
			update_gui = true;
		}
		else
		{
			// Nothing updates while the centred theme is already the saved one, so no button
			// appears for it.
			if(Selector.GetSelectedThemeID() != SaveGame.SelectedTheme)
			{
				if(update_gui)
				{
					int theme = Selector.GetSelectedThemeID();
					bool okey = true;
					if(theme == 1){
						if(SaveGame.Points < 3000){
							okey = false;
							if( more_points_text )
								more_points_text.text = string.Format(TSingleton<LocalizationManager>.singleton.GetText("IQ_028"), "3000");
						}
					}
					if(theme == 2){
						if(SaveGame.Points < 5000){
							okey = false;
							if( more_points_text )
								more_points_text.text = string.Format(TSingleton<LocalizationManager>.singleton.GetText("IQ_028"), "5000");
						}
					}
					if(theme == 3){
						if(SaveGame.Points < 9000){
							okey = false;
							if( more_points_text )
								more_points_text.text = string.Format(TSingleton<LocalizationManager>.singleton.GetText("IQ_028"), "9000");
						}
					}
					
					if(okey)
					{
						SelectButton.SetActive(true);
					}
					else
					{
						MorePoints.SetActive(true);
					}
					update_gui = false;
				}
			}
		}
	}
	
	void OpenThemes()
	{
		Selector.ClearSelector();
		// counter is the slot, kept contiguous because unowned purchase themes are skipped.
		int counter = 0;
		for(int i =0; i != Shop.instance.ThemesIcons.Length; i++)
			Selector.AddItem(counter++, i, Shop.instance.ThemesIcons[i]);
		
		// Purchase theme ids follow the free ones, and every purchase theme, owned or not, takes
		// an id so ids stay stable.
		int iap_theme_id = Shop.instance.ThemesIcons.Length;
		for(int i =0; i != Shop.instance.IAPThemesIcons.Length; i++)
		{
			// Store products are numbered from 1, so purchase theme i maps to product i+1.
			if( Store.instance.getProduct(i+1).amount == 1 )
				Selector.AddItem(counter++, iap_theme_id, Shop.instance.IAPThemesIcons[i]);
			iap_theme_id++;
		}
		
		
		
		SelectButton.SetActive(false);
		MorePoints.SetActive(false);
		update_gui = true;
	}
	
	void SelectTheme()
	{
		SaveGame.SelectedTheme = Selector.GetSelectedThemeID();
	}
	
	void CloseThemes()
	{
		Selector.Close();
		update_gui = true;
	}
}
