/*
 * Static facade that the managers call for all cloud storage. Each property and method forwards
 * directly to IDCloudWrapperAndroid, so that class's guards, state and callbacks decide what
 * actually happens.
 */
using UnityEngine;
using System.Collections.Generic;

public class IDCloudWrapper
{
    public static bool HasDataForCloud
    {
        // True while the outgoing buffer holds at least one key.
        get { return IDCloudWrapperAndroid.HasDataForCloud; }
    }

    //------------------------------------------------------------------------------

    public static bool HasDataFromCloud
    {
        // True while a downloaded snapshot or legacy payload is still waiting to be consumed.
        get { return IDCloudWrapperAndroid.HasDataFromCloud; }
    }

    //------------------------------------------------------------------------------

    public static bool CloudEnabled
    {
        get { return IDCloudWrapperAndroid.CloudEnabled; }
        // The Android setter stores the flag in PlayerPrefs and starts a Load when enabling.
        set { IDCloudWrapperAndroid.CloudEnabled = value; }
    }

    //------------------------------------------------------------------------------

    public static bool CloudAvailable
    {
        // Reads true only when the Android flag is set and Play Games reports a signed-in player.
        get { return IDCloudWrapperAndroid.CloudAvailable; }
        set { IDCloudWrapperAndroid.CloudAvailable = value; }
    }

    //------------------------------------------------------------------------------
    // Metody  --------------------------------------------------------------
    //------------------------------------------------------------------------------

    public static void Init()
    {
        IDCloudWrapperAndroid.Init();
    }

    //------------------------------------------------------------------------------

    public static void Save()
    {
        // Uploads the outgoing buffer subject to the Android wrapper's guards.
        IDCloudWrapperAndroid.Save();
    }
    
    //------------------------------------------------------------------------------

    public static void Load()
    {
        IDCloudWrapperAndroid.Load();
    }

    //------------------------------------------------------------------------------

    public static bool HasKeyForCloud(string strKey)
    {
        return IDCloudWrapperAndroid.HasKeyForCloud(strKey);
    }

    //------------------------------------------------------------------------------

    public static void SetIntForCloud(string strKey, int nVal)
    {
        IDCloudWrapperAndroid.SetIntForCloud(strKey, nVal);
    }

    //------------------------------------------------------------------------------

    public static int GetIntForCloud(string strKey, int nDefaultVal = 0)
    {
        return IDCloudWrapperAndroid.GetIntForCloud(strKey, nDefaultVal);
    }

    //------------------------------------------------------------------------------

    public static void SetFloatForCloud(string strKey, float fVal)
    {
        IDCloudWrapperAndroid.SetFloatForCloud(strKey, fVal);
    }

    //------------------------------------------------------------------------------

    public static float GetFloat(string strKey, float fDefaultVal = 0f)
    {
        // Named GetFloat here, but reads through GetFloatForCloud from the outgoing buffer.
        return IDCloudWrapperAndroid.GetFloatForCloud(strKey, fDefaultVal);
    }

    //------------------------------------------------------------------------------

    public static void SetStringForCloud(string strKey, string strVal)
    {
        IDCloudWrapperAndroid.SetStringForCloud(strKey, strVal);
    }

    //------------------------------------------------------------------------------

    public static string GetStringForCloud(string strKey, string strDefaultVal)
    {
        return IDCloudWrapperAndroid.GetStringForCloud(strKey, strDefaultVal);
    }

    //------------------------------------------------------------------------------

    public static void RemoveKeyForCloud(string strKey)
    {
        IDCloudWrapperAndroid.RemoveKeyForCloud(strKey);
    }

    //------------------------------------------------------------------------------

    public static void ConsumeCloudData(out Dictionary<string, object> vData)
    {
        // Decodes and empties one pending payload; vData is null when there was nothing to decode
        // or decoding failed.
        IDCloudWrapperAndroid.ConsumeCloudData(out vData);
    }

    //------------------------------------------------------------------------------

    public static void ClearCloud()
    {
        // Empties both buffers and uploads an empty dictionary when the Android guards allow it.
        IDCloudWrapperAndroid.ClearCloud();
    }

    //------------------------------------------------------------------------------

    public static void PrintKeysForCloud()
    {
        IDCloudWrapperAndroid.PrintKeysForCloud();
    }

    //------------------------------------------------------------------------------

    public static void ClearDownloadedData()
    {
        // Clears the outgoing buffer as well as both downloaded payloads.
        IDCloudWrapperAndroid.ClearDownloadedData();
    }

    //------------------------------------------------------------------------------

    [System.Diagnostics.Conditional("DEBUG_CLOUD")]
    public static void Log(string strLog)
    {
        // Compiled away unless DEBUG_CLOUD is defined.
        Debug.Log(strLog);
    }
}
