/*
 * Awards the player points for time passed, both while the app runs and for time spent away. On
 * start and on each resume, UpdatePointsOnAwake converts the gap since the last saved date into
 * minutes and spreads them over hungry, aggressive and depressed states, each with its own point
 * rate. During play, Update asks SaveGame whether enough time has passed and then adds mood-based
 * points. Each award saves the current date and resets m_fLastInterval, so the next gap is
 * measured from there; pause and quit also set the QuitWasOK flag, notifications and analytics
 * events.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class MainLoop : MonoBehaviour
{
    /// <summary>
    /// Calls to Log are dropped unless the DEBUG_FISH_STATUS symbol is defined.
    /// </summary>
    [Conditional("DEBUG_FISH_STATUS")]
    public void Log(string strMessage)
    {
        Debug.Log(strMessage);
    }

    public static event Action EventOnApplicationStart;
    public static event Action<eFishMood> EventOnApplicationResume;
    public static event Action<int> EventNumPointsChanged;

    /// <summary>
    /// Time.time of the last award; Update measures elapsed play time from it.
    /// </summary>
    private float m_fLastInterval = 0.0f;

    void Awake()
    {
        IDEtceteraWrapper.CancelAllNotifications();
        // Marks the session as not cleanly ended until a pause or quit sets it back to 1.
        PlayerPrefs.SetInt("QuitWasOK", 0);
        FlurryWrapper.logEvent("Start Game");
        FlurryWrapper.logEvent("Enter Game", true);
    }

    // Use this for initialization
    void Start()
    {
        // On first run the date is saved first, so the gap computed next is about zero.
        if(SaveGame.FirstTime == 0)
        {
            SaveGame.SaveDate(DateTime.Now);
            SaveGame.MinutOdWlaczenia = -1;
        }

        UpdatePointsOnAwake();

        if (EventOnApplicationStart != null)
            EventOnApplicationStart();
    }
	
    private int minutOdOstatniegoWlaczenia()
    {
        int nMinuty;
        int data_year = SaveGame.DataYear;
        int data_month = SaveGame.DataMonth;
        int data_day = SaveGame.DataDay;
        int data_hour = SaveGame.DataHour;
        int data_minute = SaveGame.DataMinute;
        DateTime dtPoprzednieWlaczenie;
        // A saved year of 0 or less means no saved date, so the gap is zero.
        if(data_year > 0)
            dtPoprzednieWlaczenie = new DateTime(data_year, data_month, data_day, data_hour, data_minute, 0);
        else
            dtPoprzednieWlaczenie = DateTime.Now;

        TimeSpan czasod = DateTime.Now.Subtract(dtPoprzednieWlaczenie);
        // Fractional minutes are cut off, e.g. 2.9 minutes becomes 2.
        nMinuty = (int)czasod.TotalMinutes;
		return nMinuty;
    }

    private eFishMood UpdatePointsOnAwake()
    {
        int nMinuty = minutOdOstatniegoWlaczenia();
        // A negative gap, from a saved date later than now, counts as zero.
        if(nMinuty < 0)
            nMinuty = 0;
        
        SaveGame.MinutOdWlaczenia = nMinuty;
        if(nMinuty > 0)
        {
            // Only theme 0 walks the states, and only with at least one point outside the
            // tutorial; any other theme credits every minute at the depressed rate.
            if(SaveGame.SelectedTheme == 0)
            {
                //PRZECHODZENIE PRZEZ STANY
                if(SaveGame.Points >= 1 && !Tutorial.instance.isTutorial())
                {
                    int nPoints = 0;
                    //1. GŁODNA
                    if(SaveGame.HungerMinutes <= SaveGame.MAX_TIME_HUNGER_HAPPY && nMinuty > 0) // do 48 hours, hungry
                    {
                        // Hunger fills the happy state up to its limit first; e.g. a limit of 2880
                        // with hunger 2800 and a gap of 200 gives 80 minutes here and leaves 120.
                        int nMinutyPrzyrost = Mathf.Clamp(nMinuty, 0, SaveGame.MAX_TIME_HUNGER_HAPPY - SaveGame.HungerMinutes);
                        SaveGame.HungerMinutes += nMinutyPrzyrost;
                        nPoints += SaveGame.AddPointsHappyState(nMinutyPrzyrost);
                        nMinuty -= nMinutyPrzyrost;
                    }
                    //2. ZŁA
                    if(SaveGame.HungerMinutes <= SaveGame.MAX_TIME_HUNGER_AGRESSIVE && nMinuty > 0) // do 5days more, mad
                    {
                        // Leftover minutes fill the aggressive state up to its limit, using the
                        // hunger counter already advanced above.
                        int nMinutyPrzyrost = Mathf.Clamp(nMinuty, 0, SaveGame.MAX_TIME_HUNGER_AGRESSIVE - SaveGame.HungerMinutes);
                        SaveGame.HungerMinutes += nMinutyPrzyrost;
                        nPoints += SaveGame.AddPointsAgressiveState(nMinutyPrzyrost);
                        nMinuty -= nMinutyPrzyrost;
                    }
                    //3. SMUTNA
                    if(nMinuty > 0) // from 5 days more, sad
                    {
                        // Whatever remains has no cap and counts at the depressed rate.
                        SaveGame.HungerMinutes += nMinuty;
                        nPoints += SaveGame.AddPointsDepressedState(nMinuty);
                    }
                    
                    //UI STUFF
                    if(nPoints > 0)
                    {
                        // The popup shows the sum of all three states' points, and only when it is
                        // positive.
                        GameMenu.instance.ShowPointsPopup(nPoints);
                    }
                    
                }
            }
            else
                SaveGame.AddPointsDepressedState(nMinuty);

            // Data goes to the cloud whenever any minutes passed, whatever the theme.
            IDCloudManager.singleton.SendDataToCloud();
        }
        
        // Saving the date now makes the next gap start from this moment.
        SaveGame.SaveDate(DateTime.Now);
        m_fLastInterval = Time.time;

        // Falls back to Normal when no SaveGame instance exists.
        eFishMood eMood = eFishMood.Normal;
        if(SaveGame.instance)
            eMood = SaveGame.instance.getFishMood();
        return eMood;
    }

    private void UpdatePunkty(float fPassedTimeInSeconds)
    {
        if(SaveGame.Points >= 1 && !Tutorial.instance.isTutorial())
        {
            // The popup shows only in theme 0, but the points-changed event and cloud sync fire in
            // every theme.
            int nPoints = SaveGame.instance.AddPointsBasedOnMood(fPassedTimeInSeconds);
            if(SaveGame.SelectedTheme == 0)
            {
                GameMenu.instance.ShowPointsPopup(nPoints);
            }

            //Event number of points changed
            if(EventNumPointsChanged != null)
                EventNumPointsChanged(SaveGame.Points);

            IDCloudManager.singleton.SendDataToCloud();
        }

        // Both the interval and the date reset even when no points were added, so tutorial time is
        // not carried over.
        m_fLastInterval = Time.time;
        SaveGame.SaveDate(DateTime.Now);
    }
    
    // Update is called once per frame
    void Update()
    {
        // SaveGame decides whether enough seconds have passed, and the same elapsed value is then
        // awarded.
        if (SaveGame.instance.HasNewPoints(Time.time - m_fLastInterval))
            UpdatePunkty(Time.time - m_fLastInterval);
    }

    void LateUpdate()
    {
        // Each ExtraPoints unit is worth 5000 points, e.g. 2 gives 10000; the counter is cleared
        // afterwards, so it pays out once.
        if(SaveGame.ExtraPoints > 0)
        {
            SaveGame.AddPoints(5000*SaveGame.ExtraPoints);
            GameMenu.instance.ShowPointsPopup(5000*SaveGame.ExtraPoints);
            SaveGame.ExtraPoints = 0;
            IDCloudManager.singleton.SendDataToCloud();
        }
    }
    
    void OnApplicationQuit()
    {
		PlayerPrefs.SetInt("QuitWasOK", 1);
		PlayerPrefs.SetInt("ErrorCount", 0);
	}
    
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // On pause, two notifications are scheduled with SaveGame's starving and dying delays,
            // and the session is marked as cleanly ended.
            IDEtceteraWrapper.ScheduleNotification(SaveGame.NOTIFICATION_TIME_FISH_STARVING, "iQuarium", LocalizationManager.singleton.GetText("IQ_047"), "PLAY");
            IDEtceteraWrapper.ScheduleNotification(SaveGame.NOTIFICATION_TIME_FISH_DYING, "iQuarium", LocalizationManager.singleton.GetText("IQ_048"), "PLAY");
            FlurryWrapper.endTimedEvent("Enter Game");
            FlurryWrapper.logEvent("Left Game");
            PlayerPrefs.SetInt("QuitWasOK", 1);
            PlayerPrefs.SetInt("ErrorCount", 0);
        }
        else
        {
            // On resume, pending notifications are cancelled and the session is marked open again;
            // away time is then awarded before listeners receive the resulting mood.
            IDEtceteraWrapper.CancelAllNotifications();
            PlayerPrefs.SetInt("QuitWasOK", 0);
            FlurryWrapper.logEvent("Enter Game", true);

            eFishMood eMood = UpdatePointsOnAwake();
            if(EventOnApplicationResume != null)
                EventOnApplicationResume(eMood);
        }
    }
	
}
