/*
 * Drives cloud sync for the Android build from game and sign-in events, replacing the pause and
 * resume hooks of the base manager. Game Center sign-in marks the cloud as available and can
 * enable it, either when a pending EnableCloud request exists or when the BtnCloudPressed pref is
 * unset. Finished loads, tutorial end and point changes above a threshold trigger a merge and an
 * upload. ConsumeCloudData is overridden to drain both the snapshot and the legacy payload,
 * refresh points and then push the merged result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IDCloudManagerAndroid : IDCloudManager
{
    /// <summary>
    /// Set when EnableCloud has to start a login first. EvPlayerAuthenticated reads it to finish
    /// enabling, and both authentication handlers clear it.
    /// </summary>
    bool m_bEnableCloudAfterLogIn = false;

    //------------------------------------------------------------------------------

    protected override void Awake()
    {
        // Subscribes only when this instance is the singleton. OnDestroy removes the same handlers
        // under the same condition; a new delegate over the same method compares equal, so the
        // removal matches.
        base.Awake();
        if (TSingleton<IDCloudManager>.singleton == this)
        {
            IDGameCenterWrapper.EventPlayerAuthenticated += new Action(EvPlayerAuthenticated);
            IDGameCenterWrapper.EventPlayerAuthenticatedFailed += new Action(EvPlayerAuthenticatedFailed);
            IDGameCenterWrapper.EventLogOutCompleted += new Action(EvLoggedOut);
            IDCloudWrapperAndroid.EventLoadingCloudDataSuccess += new Action(EvCloudDataLoaded);
            SaveGame.EventNumPointsChanged += new Action<int>(EvNumPointsChanged);
            Tutorial.EventEndTutorial += new Action(EvTutorialEnded);
        }
    }

    //------------------------------------------------------------------------------

    void Start()
    {
        // Covers a player who is already signed in before any authentication event arrives.
        if(TSingleton<IDGameCenterWrapper>.singleton.IsGameCenterReady())
        {
            IDCloudWrapper.CloudAvailable = true;

            IDCloudWrapper.Load();
        }
    }

    //------------------------------------------------------------------------------

    protected override void OnDestroy()
    {
        if (TSingleton<IDCloudManager>.singleton == this)
        {
            IDGameCenterWrapper.EventPlayerAuthenticated -= new Action(EvPlayerAuthenticated);
            IDGameCenterWrapper.EventPlayerAuthenticatedFailed -= new Action(EvPlayerAuthenticatedFailed);
            IDGameCenterWrapper.EventLogOutCompleted -= new Action(EvLoggedOut);
            IDCloudWrapperAndroid.EventLoadingCloudDataSuccess -= new Action(EvCloudDataLoaded);
            SaveGame.EventNumPointsChanged -= new Action<int>(EvNumPointsChanged);
            Tutorial.EventEndTutorial -= new Action(EvTutorialEnded);
        }
        base.OnDestroy();
    }

    //-----------------------------------------------------------------------
    // Słuchacze  -----------------------------------------------------------
    //-----------------------------------------------------------------------

    void EvNumPointsChanged(int nNumPoints)
    {
        // Uploads only once points exceed 5: a change to 5 sends nothing, a change to 6 sends.
        if(nNumPoints > 5)
        {
            SendDataToCloud();
        }
    }

    //------------------------------------------------------------------------------

    void EvCloudDataLoaded()
    {
        // The load-success event also fires when the snapshot held no data; ConsumeCloudData then
        // finds nothing and returns.
        if (SaveGame.Points >= 5)
        {
            ConsumeCloudData();
        }
    }

    //------------------------------------------------------------------------------

    void EvTutorialEnded()
    {
        // Ending the tutorial merges any cloud data downloaded earlier.
        ConsumeCloudData();
    }

    //------------------------------------------------------------------------------

    public override void EnableCloud()
    {
        // Here CloudEnabled itself starts the Load through the Android wrapper setter.
        if(TSingleton<IDGameCenterWrapper>.singleton.IsGameCenterReady())
        {
            IDCloudWrapper.CloudEnabled = true;
            FireEventCloudEnabled();
        }
        else
        {
            // Enabling is deferred until EvPlayerAuthenticated sees this flag.
            m_bEnableCloudAfterLogIn = true;
            TSingleton<IDGameCenterWrapper>.singleton.LoginToGameCenter();
        }
    }

    //------------------------------------------------------------------------------

    public override void ConsumeCloudData()
    {
        // Nothing happens, not even an upload, unless downloaded data is waiting.
        if (IDCloudWrapper.HasDataFromCloud)
        {
            Dictionary<string, object> vData = null;

            // The first call takes the snapshot payload if present, otherwise the legacy one.
            IDCloudWrapper.ConsumeCloudData(out vData);

            if (vData != null)
            {
                foreach (KeyValuePair<string, object> vKeyValue in vData)
                {
                    HandleDecryptedKey(vKeyValue.Key, (string)vKeyValue.Value);
                }

                SaveGame.RefreshPoints();
            }

            // A second pass drains whichever payload the first left, so both sources are merged.
            // For example, if both exist, the snapshot is handled first and the legacy data
            // second.
            if (IDCloudWrapper.HasDataFromCloud)
            {
                IDCloudWrapper.ConsumeCloudData(out vData);

                if (vData != null)
                {
                    foreach (KeyValuePair<string, object> vKeyValue in vData)
                    {
                        HandleDecryptedKey(vKeyValue.Key, (string)vKeyValue.Value);
                    }

                    SaveGame.RefreshPoints();
                }
            }

            // SendDataToCloud calls ConsumeCloudData again, but both payloads are empty by then,
            // so that inner call returns at once and the recursion stops after one level.
            SendDataToCloud();
        }
    }

    //------------------------------------------------------------------------------

    void EvPlayerAuthenticated()
    {
        // Marks the cloud as reachable before deciding whether to enable it, because the enable
        // path starts a Load that checks availability.
        IDCloudWrapper.CloudAvailable = true;

        // Enables either on a pending request or when BtnCloudPressed is 0, which is also the case
        // when the key was never stored.
        if(m_bEnableCloudAfterLogIn || PlayerPrefs.GetInt("BtnCloudPressed", 0) == 0)
        {
            IDCloudWrapper.CloudEnabled = true;

            FireEventCloudEnabled();

            m_bEnableCloudAfterLogIn = false;
        }

        // When CloudEnabled was set just above, its setter already started a load and this call
        // does nothing; otherwise it loads for a cloud enabled in an earlier session.
        IDCloudWrapper.Load();
    }

    //------------------------------------------------------------------------------

    void EvPlayerAuthenticatedFailed()
    {
        // Clears the pending request, so a later sign-in enables the cloud only by the
        // BtnCloudPressed rule.
        m_bEnableCloudAfterLogIn = false;
    }

    //------------------------------------------------------------------------------

    void EvLoggedOut()
    {
        // Disables first so listeners run, then marks the cloud unavailable so later Save and Load
        // calls are refused.
        DisableCloud();

        IDCloudWrapper.CloudAvailable = false;
    }

    //------------------------------------------------------------------------------

    protected override void OnApplicationPause(bool bPause)
    {
    }
}
