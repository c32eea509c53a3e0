/*
 * Tracks the fish in the tank and decides when an extra fish is born. It listens to FishAI, Shop
 * and Console events: fish register on start and are removed on destroy. An aphrodisiac meal eaten
 * one to two days after the last counted one raises a streak-based chance of setting a
 * pending-birth flag. CheckIfAddNewFish turns that flag into a spawned fish once more than twelve
 * hours have passed; it runs when game items finish loading and when the app resumes. Counters and
 * timestamps persist in PlayerPrefs, with times stored as en-US strings.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

// --------------------------------------------------------------------------------------------------------------

public class iQuariumPopulation : TSingleton<iQuariumPopulation>
{
    /// <summary>
    /// Pairs an iPhoneGeneration with a fish limit.
    /// </summary>
    [Serializable()]
    public class iOSData
    {
        public iPhoneGeneration _iPhoneGeneration;
        public int _MaxNumExtraFish = 1;
    }

    /// <summary>
    /// Limit on extra fish, checked before any birth roll.
    /// </summary>
    public int _DefaultMaxNumExtraFish = 1;
    public Item_Shop _FishItem;
    /// <summary>
    /// Shop item id; owning it adds _StoneOfLoveProbability to each roll.
    /// </summary>
    public int _StoneOfLoveID = 77;
    public float _ExtraDayProbability = 0.1f;
    public float _StoneOfLoveProbability = 0.2f;

    public iOSData[] _iOSMaxNumFish;

    /// <summary>
    /// Extra fish born so far, persisted under NumExtraFish; extra fish n gets save id
    /// _FishItem.SaveID + n.
    /// </summary>
    private int m_nNumExtraFish = 0;
    /// <summary>
    /// Streak of counted meals; it is not saved, so it starts at 0 on each launch.
    /// </summary>
    private int m_nNumFedStraigthAphrodisiac = 0;
    /// <summary>
    /// Fish that have raised EventFishStart but not EventFishDestroyed.
    /// </summary>
    private List< FishAI > m_vActiveFish = new List< FishAI >();

    public static event System.Action EventAddedNewFish;

    public int NumExtraFish { get { return m_nNumExtraFish; } }

    // ----------------------------------------------

    protected override void Awake ()
    {
        base.Awake ();

        m_nNumExtraFish = PlayerPrefs.GetInt ( "NumExtraFish", 0 );

        // These events are reached through type names, so the handlers are removed in OnDestroy to
        // stop calls into a destroyed instance.
        FishAI.EventFishAteAphrodisiac += EvFishAteApgrodisiac;
        FishAI.EventFishStart += FishStart;
        FishAI.EventFishDestroyed += FishDestroyed;
        Shop.EventEndLoadingGameItems += EvEndLoadingGameItems;
        Console.EventBtnAddFishPressed += EvConsoleBtnAddFishPressed;
    }

    protected override void OnDestroy ()
    {
        base.OnDestroy ();

        FishAI.EventFishAteAphrodisiac -= EvFishAteApgrodisiac;
        FishAI.EventFishStart -= FishStart;
        FishAI.EventFishDestroyed -= FishDestroyed;
        Shop.EventEndLoadingGameItems -= EvEndLoadingGameItems;
        Console.EventBtnAddFishPressed -= EvConsoleBtnAddFishPressed;
    }

    private void EvFishAteApgrodisiac ( FishAI coFishAI )
    {
        if ( m_nNumExtraFish >= _DefaultMaxNumExtraFish ) return;
        // With no fish in the tank no offspring can be produced.
        if ( m_vActiveFish.Count < 1 ) return;

        TimeSpan cPassedTime = GetPassedTimeSinceLastTime ( "TimeAteAphrodisiac" );

        // Chance = streak × _ExtraDayProbability / 2^extra fish; for example, with 0.1, a third
        // counted day and one extra fish, 3 × 0.1 / 2 = 0.15, plus 0.2 with the stone.
        if ( cPassedTime.TotalDays >= 1.0 && cPassedTime.TotalDays < 2.0 )
        {
            SaveTime ( "TimeAteAphrodisiac", DateTime.Now );

            m_nNumFedStraigthAphrodisiac++;
            // No roll is made while a birth is already pending.
            if ( PlayerPrefs.GetInt ( "AddNewFish", 0 ) == 0 )
            {
                float fProbability = m_nNumFedStraigthAphrodisiac * ( _ExtraDayProbability / Mathf.Pow ( 2.0f, ( float ) m_nNumExtraFish ) );
                if ( Shop.instance.isBought ( _StoneOfLoveID ) )
                {
                    fProbability += _StoneOfLoveProbability;
                }

                if ( UnityEngine.Random.value < fProbability )
                {
                    PlayerPrefs.SetInt ( "AddNewFish", 1 );
                    SaveTime ( "TimeAddNewFish", DateTime.Now );
                    // A success resets the streak and starts the twelve-hour wait.
                    m_nNumFedStraigthAphrodisiac = 0;
                }
            }
        }
        else if ( cPassedTime.TotalDays >= 2.0 )
        {
            // Two or more days without a counted meal break the streak, and this meal starts a new
            // one at 1.
            SaveTime ( "TimeAteAphrodisiac", DateTime.Now );
            m_nNumFedStraigthAphrodisiac = 1;
        }
        else if ( Mathf.RoundToInt ( ( float ) cPassedTime.TotalSeconds ) == 0 )
        {
            // pierwsze karmienie (brak zapisanego czasu)
            SaveTime ( "TimeAteAphrodisiac", DateTime.Now );
            // Reached when no time was saved or parsing failed, because both give about zero
            // seconds; meals less than a day apart otherwise change nothing.
            m_nNumFedStraigthAphrodisiac = 1;
        }
    }

    private void EvEndLoadingGameItems ()
    {
        // The pending-birth check follows the respawn, so a new fish is numbered after the
        // existing ones.
        InitExtraFish ();
        CheckIfAddNewFish ();
    }

    private void OnApplicationPause ( bool bPause )
    {
        // Checked on resume as well, so a birth can complete without a restart.
        if ( !bPause ) CheckIfAddNewFish ();
    }

    private void CheckIfAddNewFish ()
    {
        if ( PlayerPrefs.GetInt ( "AddNewFish", 0 ) == 1 )
        {
            if ( GetPassedTimeSinceLastTime ( "TimeAddNewFish" ).TotalHours > 12.0 )
            {
                PlayerPrefs.SetInt ( "AddNewFish", 0 );
                // The count is raised before spawning, so after two extra fish the third uses
                // SaveID + 3.
                m_nNumExtraFish++;

                SaveGame.setItemBuyPoints ( _FishItem.SaveID + m_nNumExtraFish, SaveGame.Points );
                AddFish ( _FishItem.SaveID + m_nNumExtraFish );

                if ( EventAddedNewFish != null ) EventAddedNewFish ();

                PlayerPrefs.SetInt ( "NumExtraFish", m_nNumExtraFish );

                FlurryWrapper.logEvent( "Got New Fish: " + m_nNumExtraFish, false );
            }
        }
    }

    private void InitExtraFish ()
    {
        // Ids run from SaveID + 1 to SaveID + count, matching the ids assigned at birth.
        for ( int i = 1; i <= m_nNumExtraFish; i++ )
        {
            AddFish ( _FishItem.SaveID + i );
        }
    }

    private void AddFish ( int nSaveID )
    {
        // If the prefab can't be loaded, nothing is spawned and nothing is logged.
        UnityEngine.Object coFishPrefab = Resources.Load ( _FishItem.ResourceName );
        if ( coFishPrefab != null )
        {
            GameObject coFish = (GameObject)Instantiate( coFishPrefab );
            coFish.GetComponent < Item_Growable > ().SetIleRazyUrosnie = 4.0f;
            // OnCreated is broadcast before item_info is attached.
            coFish.BroadcastMessage ( "OnCreated", nSaveID, SendMessageOptions.DontRequireReceiver );

            item_info coItemInfo = ( item_info ) coFish.AddComponent ( typeof ( item_info ) );
            coItemInfo.save_id = nSaveID;
            coItemInfo.Typ = _FishItem.Typ;
        }
    }

    private void FishStart ( FishAI coFish )
    {
        m_vActiveFish.Add ( coFish );
        // A fish receives its 0-based position in the list at the time it started, the id its skin
        // keys the saved colour on (0 the first fish).
        coFish.Init ( m_vActiveFish.Count - 1 );
    }

    private void FishDestroyed ( FishAI coFish )
    {
        m_vActiveFish.Remove ( coFish );
        Debug.Log ( "Ryba usunieta = " + m_vActiveFish );
    }

    public Vector3 GetNearestFishPosition ( Vector3 my_pos )
    {
        // Fish within 0.2 units of my_pos are skipped, which excludes a fish standing at my_pos;
        // with no other fish the result is Vector3.zero.
        float fMinDistance = 10000000.0f;
        Vector3 vNearestPos = Vector3.zero;

        for ( int i = 0; i != m_vActiveFish.Count; ++i )
        {
            float fDistance = Vector3.Distance ( m_vActiveFish [ i ].transform.position, my_pos );
            if ( fDistance > 0.2f && fDistance < fMinDistance )
            {
                fMinDistance = fDistance;
                vNearestPos = m_vActiveFish [ i ].transform.position;
            }
        }

        return vNearestPos;
    }

    // --------------------------------------------------------------

    protected TimeSpan GetPassedTimeSinceLastTime ( string strTimeID )
    {
        CultureInfo provider = new CultureInfo ( "en-US" );
        // A missing key defaults to now, so the result is then about zero; a parse failure also
        // returns zero.
        string strTime = PlayerPrefs.GetString ( strTimeID, DateTime.Now.ToString ( provider.DateTimeFormat ) );

        try
        {
            DateTime cSavedTime = DateTime.Parse ( strTime, provider );
            DateTime cCurrentTime = DateTime.Now;

            return cCurrentTime.Subtract ( cSavedTime );
        }
        catch( Exception e )
        {
            print ( "Nie uda�o sie wczytywanie date wyjscia = " + e.Message );
            return new TimeSpan ( 0,0,0 );
        }
    }

    protected void SaveTime ( string strTimeID, DateTime cDate )
    {
        CultureInfo provider = new CultureInfo ( "en-US" );
        // Uses the same en-US format that GetPassedTimeSinceLastTime parses.
        PlayerPrefs.SetString ( strTimeID, cDate.ToString ( provider.DateTimeFormat ) );
    }

    private void EvConsoleBtnAddFishPressed ()
    {
        PlayerPrefs.SetInt ( "AddNewFish", 1 );
        // Backdating by 12 h 1 min puts the wait already past twelve hours, so the check below
        // spawns at once without a roll.
        SaveTime ( "TimeAddNewFish", DateTime.Now.Subtract ( new TimeSpan ( 12, 1, 0 ) ) );

        CheckIfAddNewFish ();
    }
}
