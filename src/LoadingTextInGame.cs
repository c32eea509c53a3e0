/*
 * Shows a localized loading text whose key is read from PlayerPrefs, or blanks the label when no
 * key is stored.
 */
using UnityEngine;

public class LoadingTextInGame : MonoBehaviour
{
    public TextMesh LoadingText; 
    
    void Start()
    {
        string LTL = PlayerPrefs.GetString("Loading Texts Los", string.Empty);
        if(LTL != string.Empty)
        {
            LoadingText.text = TSingleton<LocalizationManager>.singleton.GetText(LTL);
        }
        else
        {
            LoadingText.text = string.Empty;
        }
    }
}
