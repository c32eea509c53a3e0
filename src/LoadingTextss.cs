using UnityEngine;
using System;

	public class LoadingTextss : MonoBehaviour
	{

	
		public string[] LoadingTexts;
		public Texture2D LoadingScreen;
		public Texture2D LoadingScreenDemo;
		
			/// <summary>
			/// QuitWasOK is cleared to 0 while the game runs and set to 1 on pause or quit. A 0
			/// found here means the last session did not end cleanly, so ErrorCount is incremented.
			/// </summary>
			void Start ()
			{
				//Check Quit Status in Old Prefs File
				if (PlayerPrefs.GetInt("QuitWasOK",1) == 0)
				{
					int temp = PlayerPrefs.GetInt("ErrorCount");
					temp+=1;
					PlayerPrefs.SetInt("ErrorCount",temp);
				
					// The branch for three or more unclean exits is empty, so reaching the
					// threshold currently has no effect.
					if (PlayerPrefs.GetInt("ErrorCount") >= 3)
					{
					
					
					}
				}
				
				//Load Random Text
				SetText(UnityEngine.Random.Range(0,LoadingTexts.Length));
				
				//Fire the LoadLevel 2 seconds after the Game Template is Launched
				Invoke ("LoadLevel", 2f);
				
			}
			
			/// <summary>
			/// The untranslated key is saved under "Loading Texts Los", and the localized text is
			/// what the TextMesh shows.
			/// </summary>
			void SetText(int nTextIndex)
			{
				// Exibição localizada do texto de carregamento...
				string localized = LocalizationManager.singleton.GetText(LoadingTexts[nTextIndex]);
				PlayerPrefs.SetString("Loading Texts Los", LoadingTexts[nTextIndex]);
				
				// Exibição localizada para o texto de carregamento...
				GetComponent<TextMesh>().text = localized;
			}
			
			void LoadLevel()
			{
				// Loads scene index 1 by build order, so the scene order in build settings
				// matters.
				Application.LoadLevel(1);
			}
			
		/// <summary>
		/// Breaks text into lines of at most width characters, splitting after a delimiter where
		/// possible and cutting inside a word only when no delimiter is found.
		/// </summary>
		string WrapTxt(string text, int width) 
		{
			int l = text.Length;
			int pos = 0;
			int line_end = 0;
			int last_word_end = 0;
			int last_word_len = 0;		
			string result = string.Empty;
			string last_delimiter = " ;:\n\t,.-()@#&?";
			string delimiter = " \n\t";		
			bool word_added = false;

			// loop through text
			while (pos < l)
			{
				// loop until we reachen end of a word
				string ch = text.Substring(pos, 1);
				pos++;
				last_word_len++;
				// Any character in last_delimiter ends a word. Only whitespace sets word_added, so
				// a space or tab is dropped at the break while punctuation stays on the line.
				if (last_delimiter.IndexOf(ch) >= 0)
				{				
					// end of a word reached
					last_word_end = pos;

					// remove last delimiter after line break if we added an last word already
					if (delimiter.IndexOf(ch) >= 0)
						word_added = true;
					else 
						word_added = false;
				}
			
				// check if we must break the line now
				if (last_word_len > width)
				{
					// insert line end if we find no other delimiter to break
					if (last_word_end <= line_end)
						last_word_end = pos-1;
						
					if (result.Length > 0) 
						result += "\n";

					if (word_added)
						result += text.Substring(line_end, last_word_end-line_end-1);
					else
						result += text.Substring(line_end, last_word_end-line_end);
						
					// Scanning restarts at the break point, so characters past it are read again
					// for the next line.
					pos = last_word_end;
					line_end = pos;
					last_word_len = 0;
					word_added = false;						
				}
			}

			// Appends whatever follows the last break as the final line.
			if (line_end < pos-1)
			{
				if (last_word_end <= line_end)
					last_word_end = pos;
					
				if (result.Length > 0) 
					result += "\n";				
				result += text.Substring(line_end, pos-line_end);
			}
			
			return result;
		}
	}
