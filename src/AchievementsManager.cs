/*
 * Turns game events into achievement progress reports for IDGameCenterWrapper. Awake subscribes
 * the instance that TSingleton keeps as the singleton to purchase, point, launch and resume
 * events, and records the first-launch time in PlayerPrefs. Start adds feeding, play and scare
 * listeners only for achievements not yet completed, and those handlers unsubscribe themselves
 * once their goals are done. Progress is a percentage from 0 to 100, computed as Round(100 ×
 * Clamp01(count or elapsed time / target)), with counters kept in PlayerPrefs and SaveGame. Time
 * goals measure from two moments: the persisted first launch, and the start of the current
 * session, which OnApplicationPause moves on every resume.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class AchievementsManager : TSingleton<AchievementsManager>
{
    #region Identifiers

    /// <summary>
    /// Each ID is checked with IsAchievementCompleted before any counting, so finished achievements
    /// skip further PlayerPrefs reads and reports.
    /// </summary>
    private const string AchE01 = "ACHIEVEMENT_ID_E01"; // (First Food)
    private const string AchE02 = "ACHIEVEMENT_ID_E02"; // (For 4 straight days)
    private const string AchE03 = "ACHIEVEMENT_ID_E03"; // (25 Tap Gestures on Fish)
    private const string AchE04 = "ACHIEVEMENT_ID_E04"; // (Frighten fish)
    private const string AchE05 = "ACHIEVEMENT_ID_E05"; // week since registration
    private const string AchE06 = "ACHIEVEMENT_ID_E06"; // 7 days with feeds
    private const string AchE07 = "ACHIEVEMENT_ID_E07"; // Shop 1st
    private const string AchE08 = "ACHIEVEMENT_ID_E08"; // A month since registration

    private const string AchM09 = "ACHIEVEMENT_ID_M09"; // 30 straight days with feed
    private const string AchM10 = "ACHIEVEMENT_ID_M10"; // 4 plants
    private const string AchM11 = "ACHIEVEMENT_ID_M11"; // 3 namegroups driftwood
    private const string AchM12 = "ACHIEVEMENT_ID_M12"; // 3 namegroup clocks
    private const string AchM13 = "ACHIEVEMENT_ID_M13"; // 4 backdrops
    private const string AchM14 = "ACHIEVEMENT_ID_M14"; // 3 rocks
    private const string AchM15 = "ACHIEVEMENT_ID_M15"; // Three months since registration
    private const string AchM16 = "ACHIEVEMENT_ID_M16"; // Two for 2 hours

    private const string AchH18 = "ACHIEVEMENT_ID_H18"; // 6h stay
    private const string AchH19 = "ACHIEVEMENT_ID_H19"; // 90 days with food
    private const string AchH20 = "ACHIEVEMENT_ID_H20"; // Year in app

    #endregion

    #region Private

    /// <summary>
    /// Time of the very first launch, persisted under "DateStartGame" so registration-age goals
    /// survive restarts.
    /// </summary>
    private DateTime                                    m_DateStartGame;
    /// <summary>
    /// Start of the current session, set in Awake and again on every resume, so the 2-hour and
    /// 6-hour goals measure one uninterrupted stay.
    /// </summary>
    private DateTime                                    m_DateEnterStage;

    #endregion

    #region Init

    protected override void Awake()
    {
        base.Awake();

        // Only the instance TSingleton kept as the singleton subscribes; a duplicate subscribing
        // as well would report every achievement twice.
        if (TSingleton<AchievementsManager>.singleton == this)
        {
            // A fresh delegate built from the same method on the same object compares equal, which
            // is what lets OnDestroy remove these with new Action(...) instances.
            Shop.EventItemBought            += new System.Action<Item_Shop>(EvItemBought);
            SaveGame.EventNumPointsChanged  += new System.Action<int>(EvNumPointsChanged);
            MainLoop.EventOnApplicationStart+= new System.Action(EvApplicationStart);
            MainLoop.EventOnApplicationResume+= new System.Action<eFishMood>(EvApplicationResume);
            GameMenu.EventBtnGameCenterPressed += new System.Action(EvBtnGameCenterPressed);

            // A missing or empty key means this is the first launch, so the current time is
            // stored; later launches read the stored value back.
            if (String.IsNullOrEmpty(PlayerPrefs.GetString("DateStartGame", string.Empty)))
            {
                Util.SaveTime("DateStartGame", DateTime.Now);
                m_DateStartGame = DateTime.Now;
            }
            else
            {
                m_DateStartGame = Util.GetDate("DateStartGame");
            }

            m_DateEnterStage = DateTime.Now;
        }        
    }

    protected override void OnDestroy()
    {
        // Removes every handler, including the three that Start adds only conditionally or that
        // have already removed themselves; removing a delegate that is not subscribed has no
        // effect.
        if (TSingleton<AchievementsManager>.singleton == this)
        {
            Shop.EventItemBought            -= new System.Action<Item_Shop>(EvItemBought);
            SaveGame.EventNumPointsChanged  -= new System.Action<int>(EvNumPointsChanged);
            MainLoop.EventOnApplicationStart-= new System.Action(EvApplicationStart);
            MainLoop.EventOnApplicationResume-= new System.Action<eFishMood>(EvApplicationResume);
            FishAI.EventFishCatchedFood     -= new System.Action<GameObject>(EvFishCatchedFood);
            GameMenu.EventBtnGameCenterPressed -= new System.Action(EvBtnGameCenterPressed);

            Palec.EventPlayedWithFish       -= new System.Action<int>(EvPlayedWithFish);
            AkcjeUzytkownika.EventScaredFish-= new Action(EvScaredFish);
        }

        base.OnDestroy();
    }

    void Start()
    {
        // The feed handler serves four achievements, so it stays subscribed while any of them is
        // open.
        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchE01) == false ||
            TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchE06) == false ||
            TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchM09) == false ||
            TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchH19) == false)
        {
            FishAI.EventFishCatchedFood += new System.Action<GameObject>(EvFishCatchedFood);   
        }

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchE03) == false)
        {
            Palec.EventPlayedWithFish += new System.Action<int>(EvPlayedWithFish);
        }

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchE04) == false)
        {
            AkcjeUzytkownika.EventScaredFish += new System.Action(EvScaredFish);
        }
    }

    void OnApplicationPause(bool bPause)
    {
        // Pausing stores the exit time that EvApplicationStart later compares with today for the
        // daily-visit streak; resuming starts a new session clock.
        if (bPause)
        {
            Util.SaveTime("ExitTime", DateTime.Now);
        }
        else
        {
            m_DateEnterStage = DateTime.Now;
        }
    }
    #endregion

    #region Handling Events

    void EvItemBought(Item_Shop coItem)
    {
        // The per-item flag makes only the first purchase of each SaveID count. The flag is
        // written before the group handlers run, so their sums already include this item.
        if (PlayerPrefs.GetInt("achiev_itme|" + coItem.SaveID, 0) == 0)
        {
            PlayerPrefs.SetInt("achiev_itme|" + coItem.SaveID, 1);

            // SaveIDs are grouped by range; IDs outside every case only get their flag set.
            switch (coItem.SaveID)
            {
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                    {
                        EvBoughtPlant();
                    }
                    break;
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                case 36:
                    {
                        EvBoughtRock();
                    }
                    break;
                case 41:
                case 42:
                case 43:
                    {
                        EvBoughtDriftwood();
                    }
                    break;
                case 51:
                    {
                        TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchE07);
                    }
                    break;
                case 62:
                case 63:
                case 64:
                // 13 counts as a clock alongside 62–64, and EvBoughtClock sums the same four keys.
                case 13:
                    {
                        EvBoughtClock();
                    }
                    break;
                case 81:
                case 82:
                case 83:
                case 84:
                case 85:
                case 86:
                case 87:
                case 88:
                case 89:
                case 90:
                case 91:
                    {
                        EvBoughtBackdrop();
                    }
                    break;               
            }            
        }
    }

    private void EvBoughtPlant()
    {
        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchM10) == false)
        {
            // Sums the flags for SaveIDs 21–25 ("2"+i concatenates to keys such as
            // "achiev_itme|23"). With 3 bought, 3/4 = 0.75 reports 75, and a fifth plant still
            // clamps to 100.
            int boughtCount = 0;
            for (int i = 1; i <= 5; ++i)
				boughtCount += PlayerPrefs.GetInt("achiev_itme|2"+i, 0);
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchM10, Mathf.Round(100f * Mathf.Clamp01(boughtCount / 4f)));
        }
    }

    private void EvBoughtDriftwood()
    {
        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchM11) == false)
        {
			// Three driftwood pieces complete it; two give 2/3 ≈ 0.667, which rounds to 67.
			int boughtCount = 0;
			for (int i = 1; i <= 3; ++i)
				boughtCount += PlayerPrefs.GetInt("achiev_itme|4"+i, 0);
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchM11, Mathf.Round(100f * Mathf.Clamp01(boughtCount / 3f)));
        }
    }

    private void EvBoughtClock()
    {
        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchM12) == false)
        {
			// Four clock keys feed a target of three, so any three of them reach 100.
			int boughtCount = 0;
			for (int i = 2; i <= 4; ++i)
				boughtCount += PlayerPrefs.GetInt("achiev_itme|6"+i, 0);
			boughtCount += PlayerPrefs.GetInt("achiev_itme|13", 0);
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchM12, Mathf.Round(100f * Mathf.Clamp01(boughtCount / 3f)));
        }
    }

    private void EvBoughtBackdrop()
    {
        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchM13) == false)
        {
			int boughtCount = 0;
			// The parentheses make 80+i integer addition, giving keys 81–91; without them the key
			// would become "achiev_itme|801". Any four of the eleven backdrops complete the goal.
			for (int i = 1; i <= 11; ++i)
				boughtCount += PlayerPrefs.GetInt("achiev_itme|" + (80 + i), 0);
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchM13, Mathf.Round(100f * Mathf.Clamp01(boughtCount / 4f)));
        }
    }

    private void EvBoughtRock()
    {
        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchM14) == false)
        {
			// Six rock keys, 31–36, count against a target of three, so two rocks report 67.
			int boughtCount = 0;
			for (int i = 1; i <= 6; ++i)
				boughtCount += PlayerPrefs.GetInt("achiev_itme|3"+i, 0);
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchM14, Mathf.Round(100f * Mathf.Clamp01(boughtCount / 3f)));
        }
    }

    /// <summary>
    /// The mood argument is not used; a resume runs the same checks as a launch.
    /// </summary>
    void EvApplicationResume(eFishMood eMood)
    {
        EvApplicationStart();
    }

    void EvApplicationStart()
    {
        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchE02) == false)
        {
            DateTime coExitTime = Util.LoadTime("ExitTime");
            DateTime coCurrTime = DateTime.Now;

            // A visit the day after the last one extends the streak, a later one breaks it; more
            // visits the same day change nothing.
            if (coExitTime.Date.AddDays(1) == coCurrTime.Date)
            {
                ++SaveGame.Statistics_DayVisits;
            }
            else if (coExitTime.Date != coCurrTime.Date)
            {
                SaveGame.Statistics_DayVisits = 0;
            }

            // Each increment is one day-to-day step, so starting from 0 the goal needs four steps,
            // e.g. visits on days 10, 11, 12, 13 and 14.
            if (SaveGame.Statistics_DayVisits >= 4)
            {
                TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchE02);
            }
        }

        // Registration age: 10.5 days gives 100 for the week goal (clamped), 35 for the month, 12
        // for three months (11.67 rounded) and 3 for the year.
        TimeSpan passedTime = Util.GetPassedTime(m_DateStartGame, DateTime.Now);

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchE05) == false)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchE05, Mathf.Round(100f * Mathf.Clamp01((float)passedTime.TotalDays / 7f)));
        }

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchE08) == false)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchE08, Mathf.Round(100f * Mathf.Clamp01((float)passedTime.TotalDays / 30f)));
        }

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchM15) == false)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchM15, Mathf.Round(100f * Mathf.Clamp01((float)passedTime.TotalDays / 90f)));
        }

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchH20) == false)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchH20, Mathf.Round(100f * Mathf.Clamp01((float)passedTime.TotalDays / 365f)));
        }
    }

    /// <summary>
    /// Point changes act as a regular tick that refreshes both registration-age and session-length
    /// progress; the point value itself is not read.
    /// </summary>
    void EvNumPointsChanged(int nNumPoints)
    {
        TimeSpan passedTime = Util.GetPassedTime(m_DateStartGame, DateTime.Now);

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchE05) == false)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchE05, Mathf.Round(100f * Mathf.Clamp01((float)passedTime.TotalDays / 7f)));
        }

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchE08) == false)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchE08, Mathf.Round(100f * Mathf.Clamp01((float)passedTime.TotalDays / 30f)));
        }

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchM15) == false)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchM15, Mathf.Round(100f * Mathf.Clamp01((float)passedTime.TotalDays / 90f)));
        }

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchH20) == false)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchH20, Mathf.Round(100f * Mathf.Clamp01((float)passedTime.TotalDays / 365f)));
        }

        // Session length since the last launch or resume: 90 minutes is 1.5 hours, reported as 75
        // for the 2-hour goal and 25 for the 6-hour goal.
        passedTime = Util.GetPassedTime(m_DateEnterStage, DateTime.Now);

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchM16) == false)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchM16, Mathf.Round(100f * Mathf.Clamp01((float)passedTime.TotalHours / 2f)));
        }

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchH18) == false)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchH18, Mathf.Round(100f * Mathf.Clamp01((float)passedTime.TotalHours / 6f)));
        }
    }

    void EvFishCatchedFood(GameObject goFood)
    {
        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchE01) == false)
        {
            // First food only counts once SaveGame.Points has reached 5.
            if (SaveGame.Points >= 5)
            {
                TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchE01);
            }
        }

        if (TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchE06) == false ||
            TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchM09) == false ||
            TSingleton<IDGameCenterWrapper>.singleton.IsAchievementCompleted(AchH19) == false)
        {
            DateTime coLastFedTime = Util.LoadTime("LastFedTime");
            DateTime coCurrTime = DateTime.Now;

            // Only the first feed on a new calendar day touches the streak; further feeds that day
            // just refresh LastFedTime below.
            if (coLastFedTime.Year != coCurrTime.Year || coLastFedTime.Month != coCurrTime.Month || coLastFedTime.Day != coCurrTime.Day)
            {
                // The time since the last feed of the previous day must be at most 1.5 days. For
                // example, 20:00 on one day to 08:00 two days later is exactly 36 hours and still
                // counts; anything longer resets the streak to 0.
                if (Util.GetPassedTime(coLastFedTime, coCurrTime).TotalDays <= 1.5)
                {
                    ++SaveGame.Statistics_Feed;
                }
                else
                {
                    SaveGame.Statistics_Feed = 0;
                }

                // The else-if chain reports only the highest threshold reached in this call; the
                // lower goals were reported when the counter passed them earlier.
                if (SaveGame.Statistics_Feed >= 90)
                {
                    TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchH19);
                }
                else if (SaveGame.Statistics_Feed >= 30)
                {
                    TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchM09);
                }
                else if (SaveGame.Statistics_Feed >= 7)
                {
                    TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchE06);
                }
            }

            // Saved on every feed, so the next day's window starts from the latest feed.
            Util.SaveTime("LastFedTime", coCurrTime);
        }
        else
        {
            // All three streak goals are done, so the handler detaches itself from the food event.
            FishAI.EventFishCatchedFood -= new System.Action<GameObject>(EvFishCatchedFood);
        }          
    }

    void EvPlayedWithFish(int nPlayedValue)
    {
        // The first play event after points reach 5 reports the goal and detaches the handler; the
        // play value is not read.
        if (SaveGame.Points >= 5)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchE03);
            Palec.EventPlayedWithFish -= new System.Action<int>(EvPlayedWithFish);
        }
    }

    void EvScaredFish()
    {
        // Same one-shot pattern as EvPlayedWithFish, for scaring a fish.
        if (SaveGame.Points >= 5)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ReportAchievement(AchE04);
            AkcjeUzytkownika.EventScaredFish -= new Action(EvScaredFish);
        }
    }

    void EvBtnGameCenterPressed()
    {
    }

    #endregion

    #region Logs

    /// <summary>
    /// Calls to Log, and the evaluation of their arguments, are dropped unless the DEBUG_ACH symbol
    /// is defined.
    /// </summary>
    [Conditional("DEBUG_ACH")]
    protected void Log(string strLog)
    {
        UnityEngine.Debug.Log(strLog);
    }

    #endregion
}
