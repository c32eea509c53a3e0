/*
 * Stores cloud data through Play Games services as a snapshot named CloudData, with a legacy
 * per-key slot read as well. Values to upload collect as text in a dictionary that Save encodes as
 * JSON into UTF-16 bytes. A checksum of the last known cloud contents lets Save skip uploads that
 * would not change anything. Downloads are kept as raw JSON strings until ConsumeCloudData decodes
 * them. Static flags let only one load or save run at a time; the Play Games callbacks clear those
 * flags, and a successful snapshot load raises EventLoadingCloudDataSuccess.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IDCloudWrapperAndroid
{
    /// <summary>
    /// The two flags block new Save and Load calls while a request is in flight; only the matching
    /// callbacks clear them.
    /// </summary>
    static bool m_bIsSendingData;
    static bool m_bIsLoadingData;

    static bool m_bCloudEnabled;
    static bool m_bCloudAvailable;

    /// <summary>
    /// Read from LoadCloudLegacy with a default of 1, so the legacy slot is also loaded unless that
    /// pref holds another value.
    /// </summary>
    static bool m_bLoadLegacyData;

    /// <summary>
    /// Outgoing values as text, keyed by pref name; Save encodes the whole dictionary.
    /// </summary>
    static Dictionary<string, string> m_vDataForCloud;
    /// <summary>
    /// Raw JSON from the snapshot, and below it from legacy slot 0. Each is emptied once it has
    /// been consumed.
    /// </summary>
    static string m_strDataFromCloud;
    static string m_strLegacyCloudData;

    /// <summary>
    /// m_tCurrentCRC is the checksum of what the cloud is known to hold. m_tSendingDataCRC belongs
    /// to the upload in flight and replaces it only when that upload succeeds.
    /// </summary>
    static byte[] m_tCurrentCRC;
    static byte[] m_tSendingDataCRC;

    public static event Action EventLoadingCloudDataSuccess;

    //------------------------------------------------------------------------------

    static IDCloudWrapperAndroid()
    {
        m_bIsSendingData = false;
        m_bIsLoadingData = false;

        m_bCloudEnabled = false;
        m_bCloudAvailable = false;

        m_bLoadLegacyData = false;

        m_vDataForCloud = new Dictionary<string, string>();
        m_strDataFromCloud = string.Empty;
        m_strLegacyCloudData = string.Empty;

        m_tCurrentCRC = null;
        m_tSendingDataCRC = null;

        // The enabled state survives restarts through the iCloudEnabled pref.
        m_bCloudEnabled = (PlayerPrefs.GetInt("iCloudEnabled", 0) == 1);

        // The static constructor runs once, on first use of the class, so these handlers are
        // attached exactly once and stay attached.
        GPGManager.saveSnapshotSucceededEvent += EvSendingSnapshotSuccess;
        GPGManager.saveSnapshotFailedEvent += EvSendingSnapshotFaild;

        GPGManager.loadSnapshotSucceededEvent += EvLoadingSnapshotSuccess;
        GPGManager.loadSnapshotFailedEvent += EvLoadingSnapshotFaild;

        GPGManager.updateCloudDataForKeySucceededEvent += EvSendingToCloudSuccess;
        GPGManager.updateCloudDataForKeyFailedEvent += EvSendingToCloudFailed;

        GPGManager.loadCloudDataForKeySucceededEvent += EvLoadingFromCloudSuccess;
        GPGManager.loadCloudDataForKeyFailedEvent += EvLoadingFromCloudFailed;

        m_bLoadLegacyData = (PlayerPrefsWrapper.GetInt("LoadCloudLegacy", 1) == 1);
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
        // Either source counts, so Save stays blocked until both payloads are consumed.
        get { return (!string.IsNullOrEmpty(m_strDataFromCloud) || !string.IsNullOrEmpty(m_strLegacyCloudData)); }
    }

    //------------------------------------------------------------------------------

    public static bool CloudEnabled
    {
        get { return m_bCloudEnabled; }
        set
        {
            // The field is assigned before Load runs, because Load checks CloudEnabled itself.
            m_bCloudEnabled = value;
            if (value)
            {
                PlayerPrefs.SetInt("iCloudEnabled", 1);
                Load();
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
        // Both the stored flag and a live sign-in are required, so signing out makes the cloud
        // unavailable even while the flag stays true.
        get { return (m_bCloudAvailable && PlayGameServices.isSignedIn()); }
        set { m_bCloudAvailable = value; }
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
        // Refuses while a request runs or while downloaded data is still unconsumed, so an upload
        // cannot overwrite cloud values that have not been merged yet. An empty buffer is never
        // sent.
        if (CloudEnabled && CloudAvailable && !m_bIsSendingData && !m_bIsLoadingData && !HasDataFromCloud && m_vDataForCloud.Count > 0)
        {
            byte[] vData = System.Text.Encoding.Unicode.GetBytes(Prime31.Json.encode(m_vDataForCloud));

            m_tSendingDataCRC = Util.GetCRC(vData);

            // When CompareCRC reports a match with the last known cloud checksum, nothing is sent.
            // Example: a second Save with unchanged prefs produces the same bytes and the same
            // checksum, so no request is made.
            if (!Util.CompareCRC(m_tSendingDataCRC, m_tCurrentCRC))
            {
                // Set only when a request is really issued; EvSendingSnapshotSuccess or
                // EvSendingSnapshotFaild clears it.
                m_bIsSendingData = true;

                PlayGameServices.saveSnapshot("CloudData", true, vData, "CloudData", GPGSnapshotConflictPolicy.MostRecentlyModified);
            }
        }
    }

    //------------------------------------------------------------------------------

    public static void Load()
    {
        if (CloudEnabled && CloudAvailable && !m_bIsSendingData && !m_bIsLoadingData)
        {
            // Set before the call so re-entrant Load calls are refused. If loadSnapshot throws,
            // the failure handler clears the flag again so later loads are not blocked.
            m_bIsLoadingData = true;
            
            try
            {
                PlayGameServices.loadSnapshot("CloudData");
            }
            catch(Exception e)
            {
                EvLoadingSnapshotFaild(e.Message);
            }

            try
            {
                // The legacy request is independent of the loading flag, and its exceptions are
                // discarded. Its result only fills m_strLegacyCloudData.
                if(m_bLoadLegacyData)
                {
                    PlayGameServices.loadCloudDataForKey(0, true);
                }
            }
            catch (Exception)
            {
            }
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
        // Upsert: an existing key is overwritten and a new one is added. The value is stored as
        // its ToString text.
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
        // Returns the default both when the key is missing and when its text does not parse: "12"
        // gives 12, while "x" gives nDefaultVal.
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
        // Same fallback rule as GetIntForCloud, using float.TryParse.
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
        // Assigned first so the out parameter is null on every path that decodes nothing.
        vData = null;

        // The snapshot payload takes priority; the legacy payload is decoded only when no snapshot
        // text is waiting, so each call handles one source.
        if (!string.IsNullOrEmpty(m_strDataFromCloud))
        {
            try
            {
                vData = Prime31.Json.decode<Dictionary<string, object>>(m_strDataFromCloud);
            }
            catch (Exception e)
            {
                Debug.LogError("IDCloudWrapperAndroid -> ConsumeCloudData FAILED -> " + e.Message);
            }

            // Emptied even after a decode error, so bad data is not retried on the next call.
            m_strDataFromCloud = string.Empty;
        }
        else
            if (!string.IsNullOrEmpty(m_strLegacyCloudData))
        {
            try
            {
                vData = Prime31.Json.decode<Dictionary<string, object>>(m_strLegacyCloudData);
            }
            catch (Exception e)
            {
                Debug.LogError("IDCloudWrapperAndroid -> ConsumeLegacyCloudData FAILED -> " + e.Message);
            }

            m_strLegacyCloudData = string.Empty;
        }
    }

    //------------------------------------------------------------------------------

    public static void ClearCloud()
    {
        // Same guard as Load; when it fails, nothing is cleared.
        if (CloudEnabled && CloudAvailable && !m_bIsSendingData && !m_bIsLoadingData)
        {
            // This also empties the outgoing buffer, so the next two steps encode an empty
            // dictionary.
            ClearDownloadedData();

            m_vDataForCloud.Clear();
            m_bIsSendingData = true;
            // The empty dictionary goes to legacy slot 0 as well as to the snapshot below, so
            // neither source brings back old values.
            PlayGameServices.setStateData(Prime31.Json.encode(m_vDataForCloud), 0);

            byte[] vData = System.Text.Encoding.Unicode.GetBytes(Prime31.Json.encode(m_vDataForCloud));
            // The checksum of the empty payload becomes current only when EvSendingSnapshotSuccess
            // confirms the save.
            m_tSendingDataCRC = Util.GetCRC(vData);

            m_bIsSendingData = true;

            PlayGameServices.saveSnapshot("CloudData", true, vData, "CloudData", GPGSnapshotConflictPolicy.MostRecentlyModified);
        }
    }

    //------------------------------------------------------------------------------

    public static void PrintKeysForCloud()
    {
        foreach (KeyValuePair<string, string> vPair in m_vDataForCloud)
        {
        }
    }

    //------------------------------------------------------------------------------

    static void EvSendingSnapshotSuccess()
    {
        // The uploaded bytes are now what the cloud holds, so their checksum becomes current and a
        // later Save with identical data is skipped.
        m_bIsSendingData = false;
        m_tCurrentCRC = m_tSendingDataCRC;
        m_tSendingDataCRC = null;
    }

    //------------------------------------------------------------------------------

    static void EvSendingSnapshotFaild(string strError)
    {
        // The old checksum is kept, so the next Save with the same data tries again.
        m_bIsSendingData = false;
    }

    //------------------------------------------------------------------------------

    static void EvLoadingSnapshotSuccess(GPGSnapshot cSnapshot)
    {
        if (cSnapshot.hasDataAvailable)
        {
            // The loaded snapshot is what the cloud holds now, so its checksum becomes current,
            // even when another device changed it after this one's last upload.
            m_tCurrentCRC = Util.GetCRC(cSnapshot.snapshotData);

            m_strDataFromCloud = System.Text.Encoding.Unicode.GetString(cSnapshot.snapshotData);
        }

        // Cleared before the event is raised, so a listener that ends up calling Load or Save is
        // not refused by this flag.
        m_bIsLoadingData = false;

        if (EventLoadingCloudDataSuccess != null)
        {
            // Raised after every successful load, including one with no data available.
            EventLoadingCloudDataSuccess();
        }
    }

    //------------------------------------------------------------------------------

    static void EvLoadingSnapshotFaild(string strError)
    {
        // No event is raised on failure, so listeners to EventLoadingCloudDataSuccess learn
        // nothing of it.
        m_bIsLoadingData = false;
    }

    //------------------------------------------------------------------------------

    static void EvSendingToCloudSuccess(int nSlot, string strData)
    {
    }

    //------------------------------------------------------------------------------

    static void EvSendingToCloudFailed(string strError)
    {
    }

    //------------------------------------------------------------------------------

    static void EvLoadingFromCloudSuccess(int nSlot, string strJSon)
    {
        // An empty legacy reply keeps any earlier legacy text. The stored data waits for the next
        // ConsumeCloudData, since no event is raised here.
        if (!string.IsNullOrEmpty(strJSon))
        {
            m_strLegacyCloudData = strJSon;
        }
    }

    //------------------------------------------------------------------------------

    static void EvLoadingFromCloudFailed(string strError)
    {
    }

    //------------------------------------------------------------------------------

    public static void ClearDownloadedData()
    {
        // Clears the outgoing buffer too, not only the downloaded payloads. The in-flight flags
        // are left unchanged.
        m_vDataForCloud.Clear();
        m_strLegacyCloudData = string.Empty;
        m_strDataFromCloud = string.Empty;
    }
}
