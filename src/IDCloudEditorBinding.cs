/*
 * Serves cloud load and save requests locally. After a random delay of up to three seconds, each
 * request succeeds or fails with even odds, reads or writes a text file under the project's data
 * folder, and announces the result through static events. Every request runs as a coroutine on
 * this object, and the object destroys itself when the first request finishes, so a second request
 * started on the same object stops with it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class IDCloudEditorBinding : MonoBehaviour
{
    #region Private Constants

    /// <summary>
    /// Upper bound in seconds for the random delay; Random.value lies in 0–1, so waits range from 0
    /// to 3 seconds.
    /// </summary>
    private const float MAX_WAIT_TIME = 3.0f;

    #endregion

    #region Editor Handlers

    public static event Action                  EventSendingToCloudSuccess;
    public static event Action<string>          EventSendingToCloudFailed;
    public static event Action<string>          EventLoadingFromCloudSuccess;
    public static event Action<string>          EventLoadingFromCloudFailed;   

    #endregion

    #region Init

    void Awake()
    {
        // Keeps the object alive through scene loads until its pending request completes.
        DontDestroyOnLoad(gameObject);
    }

    #endregion

    #region Public

    public void LoadFromCloud()
    {
        StartCoroutine(CorLoadFromCloud());
    }

    public void SendToCloud(string strJSon)
    {
        StartCoroutine(CorSaveToCloud(strJSon));
    }
    #endregion

    #region Private

    private IEnumerator CorLoadFromCloud()
    {
        yield return new WaitForSeconds(UnityEngine.Random.value * MAX_WAIT_TIME);

        if (UnityEngine.Random.value >= 0.5f)
        {            
            if (EventLoadingFromCloudSuccess != null)
            {
                // A success can still carry an empty string when the file is missing or
                // unreadable.
                EventLoadingFromCloudSuccess(LoadDataFromFile());                
            }
        }
        else
        {
            if (EventLoadingFromCloudFailed != null)
            {
                EventLoadingFromCloudFailed("LoadingFromCloudFailed");
            }
        }

        // Destroying the object ends its coroutines, so listeners must subscribe before the call,
        // and the object cannot be reused.
        Destroy(gameObject);
    }

    private IEnumerator CorSaveToCloud(string strData)
    {
        yield return new WaitForSeconds(UnityEngine.Random.value * MAX_WAIT_TIME);

        if (UnityEngine.Random.value >= 0.5f)
        {
            // The file is written before the success event fires, so a load that follows sees the
            // new data.
            SaveDataToFile(strData);

            if (EventSendingToCloudSuccess != null)
            {
                EventSendingToCloudSuccess();
            }
        }
        else
        {
            if (EventSendingToCloudFailed != null)
            {
                EventSendingToCloudFailed("EventSendingToCloudFailed");
            }
        }

        Destroy(gameObject);
    }

    private string LoadDataFromFile()
    {        
        try
        {
            if (File.Exists(Application.dataPath + "/#DebugStuff/CloudData.txt"))
            {
                return File.ReadAllText(Application.dataPath + "/#DebugStuff/CloudData.txt");
            }
        }
        catch (System.Exception coException)
        {
            Debug.LogError("LoadDataFromFile FAILED! -> " + coException.Message);
        }

        return string.Empty;
    }

    private void SaveDataToFile(string strData)
    {
        try
        {
            File.WriteAllText(Application.dataPath + "/#DebugStuff/CloudData.txt", strData);
        }
        catch (Exception coException)
        {
            Debug.LogError("SaveDataToFile FAILED! -> " + coException.Message);
        }
    }
    #endregion
}
