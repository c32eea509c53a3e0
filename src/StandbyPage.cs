using UnityEngine;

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
