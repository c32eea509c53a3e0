/*
 * Keeps a fixed set of PlayerPrefs keys in step with cloud storage reached through the static
 * IDCloudWrapper facade. Downloaded data is merged key by key, and a cloud value replaces the
 * local one only when it is larger. An upload first consumes any pending download, then copies
 * each registered key from PlayerPrefs into the wrapper's outgoing buffer and asks the wrapper to
 * save. Pausing the application starts an upload and resuming starts a load. Platform subclasses
 * override these virtual hooks and the enable/consume steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IDCloudManager : TSingleton<IDCloudManager>
{
    /// <summary>
    /// Static events, so subscribers are shared by every instance; EventCloudEnabled is raised
    /// through FireEventCloudEnabled and EventCloudDisabled from DisableCloud.
    /// </summary>
    public static event Action EventCloudEnabled;
    public static event Action EventCloudDisabled;

    /// <summary>
    /// Registry of synced keys and the type each is parsed and sent as. Both SendDataToCloud and
    /// HandleDecryptedKey read it, so a key absent here is neither uploaded nor merged.
    /// </summary>
    protected Dictionary<string, EKeyType> m_vKeys;

    protected enum EKeyType
    {
        INT,
        FLOAT
    }

    public IDCloudManager()
    {
        // Points is the one key registered, as an integer, so it is the only value uploaded and
        // merged.
        m_vKeys = new Dictionary<string, EKeyType>()
        {
            { "Points" , EKeyType.INT }
        };
    }

    //------------------------------------------------------------------------------

    protected override void Awake()
    {
        base.Awake();
        if (TSingleton<IDCloudManager>.singleton == this)
        {
        }
    }

    //------------------------------------------------------------------------------

    protected override void OnDestroy()
    {
        if (TSingleton<IDCloudManager>.singleton == this)
        {
        }
        base.OnDestroy();
    }

    //------------------------------------------------------------------------------

    protected virtual void OnApplicationPause(bool bPause)
    {
        // Pausing pushes local values out; resuming pulls the cloud copy back so it can be merged
        // later.
        if (bPause)
        {
            SendDataToCloud();
        }
        else
        {
            IDCloudWrapper.Load();
        }
    }

    //------------------------------------------------------------------------------

    public virtual void EnableCloud()
    {
        // The CloudEnabled setter reaches IDCloudWrapperAndroid, which already starts a Load when
        // enabling; the Load below then does nothing while that request is pending.
        IDCloudWrapper.CloudEnabled = true;
        IDCloudWrapper.Load();
        FireEventCloudEnabled();
    }

    //------------------------------------------------------------------------------

    public virtual void DisableCloud()
    {
        // Going through the wrapper setter stores the disabled state in PlayerPrefs before
        // listeners are told.
        IDCloudWrapper.CloudEnabled = false;
        if (EventCloudDisabled != null)
        {
            EventCloudDisabled();
        }
    }

    //------------------------------------------------------------------------------

    public virtual void ConsumeCloudData()
    {
        // Returns at once when no downloaded text is waiting.
        if (IDCloudWrapper.HasDataFromCloud)
        {
            Dictionary<string, object> vData = null;

            // The wrapper decodes one pending payload per call and empties it even when decoding
            // fails, so each payload is merged at most once and vData stays null on failure.
            IDCloudWrapper.ConsumeCloudData(out vData);

            if (vData != null)
            {
                foreach (KeyValuePair<string, object> vKeyValue in vData)
                {
                    // Each value is cast to string, matching the wrapper's outgoing buffer, which
                    // holds every value as text.
                    HandleDecryptedKey(vKeyValue.Key, (string)vKeyValue.Value);
                }
            }
        }
    }

    //------------------------------------------------------------------------------

    protected void HandleDecryptedKey(string strKey, string strValue)
    {
        // Keys missing from m_vKeys are only logged, so nothing is written to prefs for them.
        if (m_vKeys.ContainsKey(strKey))
        {
            switch (m_vKeys[strKey])
            {
                case EKeyType.INT:
                    HandleInt(strKey, strValue);
                    break;
                case EKeyType.FLOAT:
                    HandleFloat(strKey, strValue);
                    break;
            }
        }
        else
        {
            Debug.LogWarning("iCloud -> NIEZNANY KLUCZ: " + strKey + " -> TRZEBA SPRAWDZIC !! ");
        }
    }

    //------------------------------------------------------------------------------

    protected bool HandleInt(string strKey, string strValue)
    {
        // Keeps the larger value: with local 100, a cloud "120" stores 120 and returns true, while
        // a cloud "80" or "100" leaves 100 and returns false. 0 is passed as the default to both
        // the parse and the read.
        int nValue = PlayerPrefsWrapper.ParseInt(strValue, 0);

        int nCurValue = PlayerPrefsWrapper.GetInt(strKey, 0);

        if (nValue > nCurValue)
        {
            PlayerPrefsWrapper.SetInt(strKey, nValue);
            return true;
        }

        return false;
    }

    //------------------------------------------------------------------------------

    protected bool HandleFloat(string strKey, string strValue)
    {
        // Same larger-wins rule as HandleInt: local 2.5 and cloud "3.0" store 3.0; an equal or
        // smaller cloud value writes nothing.
        float fValue = PlayerPrefsWrapper.ParseFloat(strValue, 0.0f);

        float fCurValue = PlayerPrefsWrapper.GetFloat(strKey, 0.0f);

        if (fValue > fCurValue)
        {
            PlayerPrefsWrapper.SetFloat(strKey, fValue);
            return true;
        }

        return false;
    }

    //------------------------------------------------------------------------------

    public void SendDataToCloud()
    {
        // Nothing is sent unless cloud is both enabled by the user setting and available from the
        // platform.
        if(IDCloudWrapper.CloudEnabled && IDCloudWrapper.CloudAvailable)
        {
            // Merging first means local prefs already hold the larger cloud values when they are
            // copied out. The Android wrapper's Save also refuses while downloaded data is still
            // waiting.
            ConsumeCloudData();

            foreach (KeyValuePair<string, EKeyType> vPair in m_vKeys)
            {
                switch(vPair.Value)
                {
                    case EKeyType.INT:
                        SendInt(vPair.Key);
                        break;

                    case EKeyType.FLOAT:
                        SendFloat(vPair.Key);
                        break;
                }
            }

            // Save applies its own guards and may send nothing.
            IDCloudWrapper.Save();
        }
    }

    //------------------------------------------------------------------------------

    protected void SendInt(string strKey)
    {
        // Keys never written to PlayerPrefs are skipped, so a missing value is not uploaded as 0.
        if(PlayerPrefs.HasKey(strKey))
        {
            int nValue = PlayerPrefs.GetInt(strKey);
            IDCloudWrapper.SetIntForCloud(strKey, nValue);
        }
    }

    //------------------------------------------------------------------------------

    protected void SendIntSecure(string strKey)
    {
        // Variant of SendInt that reads through PlayerPrefsWrapper's secure accessors.
        if (PlayerPrefsWrapper.HasKeySecure(strKey))
        {
            int nValue = PlayerPrefsWrapper.GetIntSecure(strKey);
            IDCloudWrapper.SetIntForCloud(strKey, nValue);
        }
    }

    //------------------------------------------------------------------------------

    protected void SendFloat(string strKey)
    {
        if(PlayerPrefs.HasKey(strKey))
        {
            float fValue = PlayerPrefs.GetFloat(strKey);
            IDCloudWrapper.SetFloatForCloud(strKey, fValue);
        }
    }

    //------------------------------------------------------------------------------

    protected void SendFloatSecure(string strKey)
    {
        if (PlayerPrefsWrapper.HasKeySecure(strKey))
        {
            float fValue = PlayerPrefsWrapper.GetFloatSecure(strKey);
            IDCloudWrapper.SetFloatForCloud(strKey, fValue);
        }
    }

    //------------------------------------------------------------------------------

    protected void DeleteInt(string strKey, int nValue)
    {
        // Drops the key from the wrapper's outgoing buffer so the next Save leaves it out; local
        // prefs are not touched.
        IDCloudWrapper.RemoveKeyForCloud(strKey);
    }

    //------------------------------------------------------------------------------

    protected void DeleteFloat(string strKey, float fValue)
    {
        IDCloudWrapper.RemoveKeyForCloud(strKey);
    }

    //------------------------------------------------------------------------------

    protected void FireEventCloudEnabled()
    {
        // The null check avoids invoking an event that has no subscribers.
        if (EventCloudEnabled != null)
        {
            EventCloudEnabled();
        }
    }

    //------------------------------------------------------------------------------

    [System.Diagnostics.Conditional("DEBUG_CLOUD")]
    public static void Log(string strLog)
    {
        // Because of the Conditional attribute, calls to Log, including evaluation of their
        // arguments, are compiled away unless DEBUG_CLOUD is defined.
        Debug.Log(strLog);
    }
}
