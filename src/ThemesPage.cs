/*
 * Drives the themes page around ThemeSelector. OpenThemes fills the row, and each active frame
 * hides the Select and MorePoints panels while the row is dragged. Once the row settles on a theme
 * other than the saved one, the page shows Select if the points suffice, or MorePoints with the
 * required score. SelectTheme and CloseThemes arrive by SendMessage from the selector's tap.
 */
using UnityEngine;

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
			if(Selector.GetSelectedThemeID() != SaveGame.SelectedTheme)
			{
				// update_gui makes this panel choice run once after each open, close or drag, not
				// every frame.
				if(update_gui)
				{
					int theme = Selector.GetSelectedThemeID();
					bool okey = true;
					// Theme ids 1, 2 and 3 need 3000, 5000 and 9000 points; text IQ_028 gets that
					// number through string.Format.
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
		int counter = 0;
		for(int i =0; i != Shop.instance.ThemesIcons.Length; i++)
			Selector.AddItem(counter++, i, Shop.instance.ThemesIcons[i]);
		
		// IAP themes take ids after the built-in ones, counted whether owned or not. With 4
		// built-in themes and only the second IAP theme owned, the ids are 0-3 and 5.
		int iap_theme_id = Shop.instance.ThemesIcons.Length;
		for(int i =0; i != Shop.instance.IAPThemesIcons.Length; i++)
		{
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
