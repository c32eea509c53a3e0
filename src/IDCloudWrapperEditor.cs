/*
 * Mirrors the public surface of IDCloudWrapperAndroid for the editor. Requests go through
 * IDCloudEditorBinding components placed on new GameObjects, and results come back on that
 * binding's static events. There are no checksums, no legacy slot and no load-success event.
 * Availability is always true, and enabling does not start a load. The same in-flight flags keep
 * at most one send and one load running, and downloaded JSON waits in a string until it is
 * consumed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IDCloudWrapperEditor
{
    static bool m_bIsSendingData;
    static bool m_bIsLoadingData;

    static bool m_bCloudEnabled;
    static bool m_bCloudAvailable;

    static Dictionary<string, string> m_vDataForCloud;
    static string m_strDataFromCloud;

    //------------------------------------------------------------------------------

    static IDCloudWrapperEditor()
    {
        m_bIsSendingData = false;
        m_bIsLoadingData = false;

        m_bCloudEnabled = false;
        // Availability starts true, and the setter below ignores assignments, so it stays true.
        m_bCloudAvailable = true;

        m_vDataForCloud = new Dictionary<string, string>();
        m_strDataFromCloud = string.Empty;

        m_bCloudEnabled = (PlayerPrefs.GetInt("iCloudEnabled", 0) == 1);

        // Attached once, by the static constructor, on first use of the class.
        IDCloudEditorBinding.EventSendingToCloudSuccess += new Action(EvSendingToCloudSuccess);
        IDCloudEditorBinding.EventSendingToCloudFailed += new Action<string>(EvSendingToCloudFailed);
        IDCloudEditorBinding.EventLoadingFromCloudSuccess += new Action<string>(EvLoadingFromCloudSuccess);
        IDCloudEditorBinding.EventLoadingFromCloudFailed += new Action<string>(EvLoadingFromCloudFailed);
    }

    //------------------------------------------------------------------------------
    // Właściwości ----------------------------------------------------------
    //------------------------------------------------------------------------------

    public static bool HasDataForCloud
    {
        get { return m_vDataForCloud.Count > 0; }
    }

    //------------------------------------------------------------------------------

    public static bool HasDataFromCloud
    {
        // Unlike the Android version, only a single downloaded payload exists here.
        get { return !string.IsNullOrEmpty(m_strDataFromCloud); }
    }

    //------------------------------------------------------------------------------

    public static bool CloudEnabled
    {
        get { return m_bCloudEnabled; }
        set
        {
            // Unlike the Android setter, enabling only stores the flag and does not start a Load.
            m_bCloudEnabled = value;
            if (value)
            {
                PlayerPrefs.SetInt("iCloudEnabled", 1);
            }
            else
            {
                PlayerPrefs.SetInt("iCloudEnabled", 0);
            }
        }
    }

    //------------------------------------------------------------------------------

    public static bool CloudAvailable
    {
        get { return m_bCloudAvailable; }
        set { }
    }

    //------------------------------------------------------------------------------
    // Metody  --------------------------------------------------------------
    //------------------------------------------------------------------------------

    public static void Init()
    {
    }

    //------------------------------------------------------------------------------

    public static void Save()
    {
        // Unlike the Android Save, this neither waits for downloaded data to be consumed nor skips
        // unchanged data; it sends whenever the buffer is non-empty and nothing is in flight.
        if (CloudEnabled && CloudAvailable && !m_bIsSendingData && !m_bIsLoadingData && m_vDataForCloud.Count > 0)
        {
            m_bIsSendingData = true;
            // Each request gets its own GameObject carrying the binding component that performs
            // it.
            GameObject cSender = new GameObject("CloudSender");
            cSender.AddComponent<IDCloudEditorBinding>().SendToCloud(Prime31.Json.encode(m_vDataForCloud));
        }
    }

    //------------------------------------------------------------------------------

    public static void Load()
    {
        if (CloudEnabled && CloudAvailable && !m_bIsSendingData && !m_bIsLoadingData)
        {
            // Set before the binding starts, so overlapping Load calls are refused until a load
            // callback clears it.
            m_bIsLoadingData = true;
            GameObject cLoader = new GameObject("CloudLoader");
            cLoader.AddComponent<IDCloudEditorBinding>().LoadFromCloud();
        }
    }

    //------------------------------------------------------------------------------

    public static bool HasKeyForCloud(string strKey)
    {
        return m_vDataForCloud.ContainsKey(strKey);
    }

    //------------------------------------------------------------------------------

    public static void SetIntForCloud(string strKey, int nVal)
    {
        // Upsert: an existing key is overwritten and a new one is added, with the value stored as
        // text.
        if (m_vDataForCloud.ContainsKey(strKey))
        {
            m_vDataForCloud[strKey] = nVal.ToString();
        }
        else
        {
            m_vDataForCloud.Add(strKey, nVal.ToString());
        }
    }

    //------------------------------------------------------------------------------

    public static int GetIntForCloud(string strKey, int nDefaultVal = 0)
    {
        // Returns the default when the key is missing or its text fails int.TryParse.
        if (m_vDataForCloud.ContainsKey(strKey))
        {
            int nVal = 0;
            if (int.TryParse(m_vDataForCloud[strKey], out nVal))
            {
                return nVal;
            }
            else
            {
                return nDefaultVal;
            }
        }
        else
        {
            return nDefaultVal;
        }
    }

    //------------------------------------------------------------------------------

    public static void SetFloatForCloud(string strKey, float fVal)
    {
        // Float counterpart of SetIntForCloud, storing fVal.ToString().
        if (m_vDataForCloud.ContainsKey(strKey))
        {
            m_vDataForCloud[strKey] = fVal.ToString();
        }
        else
        {
            m_vDataForCloud.Add(strKey, fVal.ToString());
        }
    }

    //------------------------------------------------------------------------------

    public static float GetFloatForCloud(string strKey, float fDefaultVal = 0f)
    {
        // Returns the default when the key is missing or its text fails float.TryParse.
        if (m_vDataForCloud.ContainsKey(strKey))
        {
            float fVal = 0;
            if (float.TryParse(m_vDataForCloud[strKey], out fVal))
            {
                return fVal;
            }
            else
            {
                return fDefaultVal;
            }
        }
        else
        {
            return fDefaultVal;
        }
    }

    //------------------------------------------------------------------------------

    public static void SetStringForCloud(string strKey, string strVal)
    {
        if (m_vDataForCloud.ContainsKey(strKey))
        {
            m_vDataForCloud[strKey] = strVal;
        }
        else
        {
            m_vDataForCloud.Add(strKey, strVal);
        }
    }

    //------------------------------------------------------------------------------

    public static string GetStringForCloud(string strKey, string strDefaultVal)
    {
        if (m_vDataForCloud.ContainsKey(strKey))
        {
            return m_vDataForCloud[strKey];
        }
        else
        {
            return strDefaultVal;
        }
    }

    //------------------------------------------------------------------------------

    public static void RemoveKeyForCloud(string strKey)
    {
        // Missing keys are ignored.
        if (m_vDataForCloud.ContainsKey(strKey))
        {
            m_vDataForCloud.Remove(strKey);
        }
    }

    //------------------------------------------------------------------------------

    public static void ConsumeCloudData(out Dictionary<string, object> vData)
    {
        // Null unless a pending payload decodes successfully.
        vData = null;

        if (!string.IsNullOrEmpty(m_strDataFromCloud))
        {
            try
            {
                vData = Prime31.Json.decode<Dictionary<string, object>>(m_strDataFromCloud);
            }
            catch (Exception e)
            {
                Debug.LogError("IDCloudWrapperEditor -> ConsumeCloudData FAILED -> " + e.Message);
            }

            // Emptied even after a decode error, so the same text is not decoded again.
            m_strDataFromCloud = string.Empty;
        }
    }

    //------------------------------------------------------------------------------

    public static void ClearCloud()
    {
        // No enabled or in-flight guard here: the buffer is emptied and an empty dictionary is
        // sent on every call.
        m_vDataForCloud.Clear();
        m_bIsSendingData = true;
        GameObject cSender = new GameObject("CloudSender");
        cSender.AddComponent<IDCloudEditorBinding>().SendToCloud(Prime31.Json.encode(m_vDataForCloud));
    }

    //------------------------------------------------------------------------------

    public static void PrintKeysForCloud()
    {
        foreach (KeyValuePair<string, string> vPair in m_vDataForCloud)
        {
        }
    }

    //------------------------------------------------------------------------------

    static void EvSendingToCloudSuccess()
    {
        // Send results only clear the in-flight flag; nothing else is tracked.
        m_bIsSendingData = false;
    }

    //------------------------------------------------------------------------------

    static void EvSendingToCloudFailed(string strError)
    {
        m_bIsSendingData = false;
    }

    //------------------------------------------------------------------------------

    static void EvLoadingFromCloudSuccess(string strJSon)
    {
        // A reply is stored only while a load is marked as running. After ClearDownloadedData has
        // reset the flag, a late reply is dropped, as is an empty one.
        if (m_bIsLoadingData && !string.IsNullOrEmpty(strJSon))
        {
            m_strDataFromCloud = strJSon;
        }

        m_bIsLoadingData = false;
    }

    //------------------------------------------------------------------------------

    static void EvLoadingFromCloudFailed(string strError)
    {
        // Failure only frees the flag, so a new Load can start.
        m_bIsLoadingData = false;
    }

    //------------------------------------------------------------------------------

    public static void ClearDownloadedData()
    {
        // Resetting the loading flag also makes EvLoadingFromCloudSuccess drop any reply still on
        // its way. Unlike the Android version, the outgoing buffer is kept.
        m_bIsLoadingData = false;
        m_strDataFromCloud = string.Empty;
    }
}
