using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Texts of the selected language. Each language has a table in Resources at
/// Localization/&lt;ELanguageID&gt; with one "ID&lt;TAB&gt;text" line per id (\n marks a line break);
/// texts drawn as images are textures at Localization/&lt;ELanguageID&gt;/&lt;ID&gt;.
/// </summary>
public class LocalizationManager : TSingleton<LocalizationManager>
{
    public enum ELanguageID
    {
        ENGLISH,
        POLISH,
        RUSSIAN,
        JAPANESE,
        KOREAN,
        CHINESE_SIMPLIFIED,
        CHINESE_TRADITIONAL,
        ARABIC
    }

    [System.Serializable]
    public class LanguageData
    {
        public ELanguageID _LanguageID;
        public Font _Font;
        public Texture2D[] _TexturePage;
    }

    public static event Action<ELanguageID> EventNewLanguageLoaded;

    public LanguageData[] _LanguagesData;

    private Dictionary<string, string> m_vTexts = new Dictionary<string, string>();
    private ELanguageID m_eSelectedLanguage;

    public ELanguageID SelectedLanguage
    {
        get { return m_eSelectedLanguage; }
    }

    protected override void Awake()
    {
        base.Awake();
        // The saved choice is used if its table exists; English otherwise.
        if (!LoadTable((ELanguageID)PlayerPrefs.GetInt("Language", 0)))
            LoadTable(ELanguageID.ENGLISH);
    }

    // The saved language was loaded in Awake, before the scene's localized objects subscribed;
    // they hear it once all of them are awake.
    private void Start()
    {
        if (EventNewLanguageLoaded != null)
            EventNewLanguageLoaded(m_eSelectedLanguage);
    }

    /// <summary>
    /// A language without a table is refused and the current one stays.
    /// </summary>
    public void LoadLanguage(ELanguageID eLanguageID)
    {
        if (!LoadTable(eLanguageID))
            return;
        PlayerPrefs.SetInt("Language", (int)eLanguageID);
        if (EventNewLanguageLoaded != null)
            EventNewLanguageLoaded(eLanguageID);
    }

    private bool LoadTable(ELanguageID eLanguageID)
    {
        TextAsset coTable = Resources.Load("Localization/" + eLanguageID) as TextAsset;
        if (coTable == null)
        {
            Debug.LogError("LocalizationManager: no text table for " + eLanguageID);
            return false;
        }
        m_vTexts.Clear();
        foreach (string strLine in coTable.text.Split('\n'))
        {
            string[] vParts = strLine.TrimEnd('\r').Split(new char[] { '\t' }, 2);
            if (vParts.Length == 2)
                m_vTexts[vParts[0]] = vParts[1].Replace("\\n", "\n");
        }
        m_eSelectedLanguage = eLanguageID;
        return true;
    }

    /// <summary>
    /// An id missing from the table is answered with the id itself.
    /// </summary>
    public string GetText(string strID)
    {
        string strText;
        if (strID != null && m_vTexts.TryGetValue(strID, out strText))
            return strText;
        Debug.LogWarning("LocalizationManager: no text for id " + strID);
        return strID;
    }

    public Texture2D GetTextureText(string strID)
    {
        return Resources.Load("Localization/" + m_eSelectedLanguage + "/" + strID) as Texture2D;
    }

    public LanguageData GetFontData(ELanguageID eLanguageID)
    {
        // Null when the scene gave no font for that language.
        if (_LanguagesData != null)
            foreach (LanguageData coData in _LanguagesData)
                if (coData._LanguageID == eLanguageID)
                    return coData;
        return null;
    }
}
