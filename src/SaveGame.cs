/*
 * Keeps the player's settings, points, hunger, saved date, tutorial stage and per-item flags in
 * static fields that mirror PlayerPrefs keys. Awake loads them all once, each property setter
 * writes both the field and its key, and the item tables are read lazily on first access. Points
 * come from elapsed time at a rate set by the fish's mood, which getFishMood derives from the
 * stored theme and HungerMinutes. Every add method raises EventNumPointsChanged when it changes
 * the total. Awake must run before the item accessors, because it allocates their arrays.
 */
using UnityEngine;
using System;

/// <summary>
/// Happy and Hungry share value 0 with Normal, so they compare equal to it and a switch can only
/// tell Normal, Agressive and Depressed apart.
/// </summary>
public enum eFishMood
{
    Normal,
    Agressive,
    Depressed,
    Happy = Normal,
    Hungry = Normal
};


public class SaveGame : MonoBehaviour 
{
    /// <summary>
    /// Minutes of elapsed time worth one point in each mood; HasNewPoints, GetTimeBasedOnMood and
    /// the Calc methods all divide or multiply by these.
    /// </summary>
    public const int MINUTES_HAPPY_STATE = 10;
    public const int MINUTES_AGRESSIVE_STATE = 20;
    public const int MINUTES_DEPRESSED_STATE = 100;
    /// <summary>
    /// HungerMinutes thresholds for getFishMood: above 2880 minutes (two days) the fish turns
    /// Agressive, above 7200 (five days) Depressed.
    /// </summary>
    public const int MAX_TIME_HUNGER_HAPPY = 2880;
    public const int MAX_TIME_HUNGER_AGRESSIVE = 7200;

    #region Constants

    /// <summary>
    /// Counted in seconds: 604800.
    /// </summary>
    public const int NOTIFICATION_TIME_FISH_STARVING = 1 * 60 * 60 * 24 * 7;     // 7 days
    /// <summary>
    /// Counted in seconds: 1814400.
    /// </summary>
    public const int NOTIFICATION_TIME_FISH_DYING = 1 * 60 * 60 * 24 * 21;     // 21 dni
    #endregion

	// statics

    private static int m_nBabyModeEnabled;

	/// <summary>
	/// Each static field below caches one PlayerPrefs key loaded in Awake and is changed through
	/// its property; being static, the values can be reached without an instance.
	/// </summary>
	static private int mPoints;
	static private int mSelectedTheme;
	static private int mClockType;
	static private int mBubblesSound;
	static private int mCameraType;
	static private int mStatusGlodu;
	static private int mMoveableItem;
	static private int mRatingsAskingAllowed;     // = 1 - oznacza odpalanie ratingsa, = 0 - nie
	static private int mStandbyText;
	static private int mFirstTime;
	static private int mGUIClock;
	static private int mExtraPoints;
	static private int mMinutOdWlaczenia;
	static private int mNewItem;
	static private int mThemeEnabled;
	static private int mJedzenieSelected;
	
	static private int mStatistics_DayVisits;
	static private int mStatistics_Feed;
	static private int mStatistics_PlayWith;
	static private int mStatistics_Terror;
	
	/// <summary>
	/// Parts of a saved date and time, written together by SaveDate, each under its own key.
	/// </summary>
	static private int mDataYear;
	static private int mDataMonth;
	static private int mDataDay;
	static private int mDataHour;
	static private int mDataMinute;
	
	/// <summary>
	/// Per-item tables indexed by item id, 1024 slots each; -1 marks a slot not yet read from
	/// PlayerPrefs.
	/// </summary>
	static private int[] mItemsEnabled;
	static private int[] mItemsNew;
	static private int[] mItemsBuyPoints;
	
	static private int mCurrentStage;
	static private Jedzenie.EFoodType mFoodColor;

    /// <summary>
    /// Raised with the new total whenever points are added through AddPoints or one of the
    /// AddPoints...State methods.
    /// </summary>
    public static event Action<int> EventNumPointsChanged;

	// non statics

    public static SaveGame instance;     // singleton
	
	[HideInInspector]
	public Color Mixed_Color;
    /// <summary>
    /// Set as a side effect of each getFishMood call: 1 for Normal, 2 for Agressive, 0.49 for
    /// Depressed.
    /// </summary>
    public float mood_speed_modifier;

	[HideInInspector]
	public bool canMakePayments;
	
    /// <summary>
    /// Registers the singleton and loads every cached value; a second instance only logs, then
    /// replaces the first as instance.
    /// </summary>
    void Awake()
    {	
		canMakePayments = false;
		
        //check if another manager has been saved to the singleton
        if (instance != null)
        {
            Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
        }
        //save it to singleton
        instance = this;

        // Reads the saved points, since mPoints is loaded below.
        if (PlayerPrefs.GetInt("Points",0) >= 2)
            PlayerPrefs.SetInt("Theme Enabled", 1);

		// Setting this through the property also writes 0 to PlayerPrefs, so the read of
		// MoveableItem below always gets 0.
		MoveableItem = 0;
		Mixed_Color = Color.white;
        
		m_nBabyModeEnabled = PlayerPrefs.GetInt("BabyModeEnabled",0);

		mPoints = PlayerPrefs.GetInt("Points",0);
		mSelectedTheme = PlayerPrefs.GetInt("Selected Theme",0);
		mClockType = PlayerPrefs.GetInt("Clock Type",0);
		mBubblesSound = PlayerPrefs.GetInt("Bubbles Sound",1);
		mCameraType = PlayerPrefs.GetInt("Camera Type",0);
		mStatusGlodu = PlayerPrefs.GetInt("Status glod",0);
		mFoodColor = (Jedzenie.EFoodType)PlayerPrefs.GetInt("FoodType",0);
		mMoveableItem = PlayerPrefs.GetInt("MoveableItem",0);
		mRatingsAskingAllowed = PlayerPrefs.GetInt("RatingsAskingAllowed",0);
		mStandbyText = PlayerPrefs.GetInt("Standby Text",0);
		mFirstTime = PlayerPrefs.GetInt("FirstTime",0);
		mGUIClock = PlayerPrefs.GetInt("GUIClock",0);
		mExtraPoints = PlayerPrefs.GetInt("ExtraPoints",0);
		mMinutOdWlaczenia = PlayerPrefs.GetInt("MinutOdWlaczenia",0);
		mNewItem = PlayerPrefs.GetInt("NewItem",0);
		// This read sees the "Theme Enabled" value written above when the stored points are at
		// least 2.
		mThemeEnabled = PlayerPrefs.GetInt("Theme Enabled",0);
		mJedzenieSelected = PlayerPrefs.GetInt("JedzenieSelected",0);
		
		mStatistics_DayVisits = PlayerPrefs.GetInt("Statistics_DayVisits",0);
		mStatistics_Feed = PlayerPrefs.GetInt("Statistics_Feed",0);
		mStatistics_PlayWith = PlayerPrefs.GetInt("Statistics_PlayWith",0);
		mStatistics_Terror = PlayerPrefs.GetInt("Statistics_Terror",0);
		
		mDataYear = PlayerPrefs.GetInt("Data Year",0);
		mDataMonth = PlayerPrefs.GetInt("Data Month",0);
		mDataDay = PlayerPrefs.GetInt("Data Day",0);
		mDataHour = PlayerPrefs.GetInt("Data Hour",0);
		mDataMinute = PlayerPrefs.GetInt("Data Minute",0);
		
		// Defaults to 1, the first tutorial stage, when nothing has been stored.
		mCurrentStage = PlayerPrefs.GetInt("CurrentStage",1);

        // Item ids must lie in 0..1023; any other id makes the item accessors throw
        // IndexOutOfRangeException.
        const int NUM_ITEMS = 1024;

        mItemsEnabled = new int[NUM_ITEMS];
        mItemsNew = new int[NUM_ITEMS];
        mItemsBuyPoints = new int[NUM_ITEMS];
		
        // The getters replace -1 with the stored value, defaulting to 0.
        for( int i = 0; i < NUM_ITEMS; i++)
        {
            mItemsEnabled[i] = -1;
            mItemsNew[i] = -1;
            mItemsBuyPoints[i] = -1;
        }
    }

    void Start()
    {
        // AskForRating is scheduled by name 10 seconds after Start, so renaming the method would
        // stop the prompt.
        if( RatingsAskingAllowed == 1 )
        {
            Invoke( "AskForRating", 10 );
        }
    }

    public void AskForRating()
    {
        // Title and message are localized by key; the remaining arguments are an empty string and
        // false.
        EtceteraWrapper.AskForReview(LocalizationManager.singleton.GetText("IQ_049"), LocalizationManager.singleton.GetText("IQ_050"), "", false);
    }

    /// <summary>
    /// Any nonzero stored theme forces Normal; otherwise hunger decides with strict comparisons:
    /// 2880 minutes is still Normal, 2881 Agressive, 7201 Depressed. The theme is read from
    /// PlayerPrefs, which the SelectedTheme setter writes at once.
    /// </summary>
    public eFishMood getFishMood()
    {
        eFishMood oCurMoodType = eFishMood.Normal;
        mood_speed_modifier = 1.0f;
        if (PlayerPrefs.GetInt("Selected Theme") != 0) {
            oCurMoodType = eFishMood.Normal;
            mood_speed_modifier = 1.0f;
        } else if (HungerMinutes > MAX_TIME_HUNGER_AGRESSIVE) {
            oCurMoodType = eFishMood.Depressed;
            mood_speed_modifier = 0.49f;
        } else if (HungerMinutes > MAX_TIME_HUNGER_HAPPY) {
            oCurMoodType = eFishMood.Agressive;
            mood_speed_modifier = 2.0f;
        }
        return oCurMoodType;
    }
	
	/// <summary>
	/// Compares elapsed seconds, converted to fractional minutes, with the current mood's
	/// threshold: 600 seconds is 10 minutes, enough in Normal, while Agressive needs 1200 and
	/// Depressed 6000. Calling getFishMood also updates mood_speed_modifier.
	/// </summary>
	public bool HasNewPoints( float fPassedTimeInSeconds )
	{
        switch (getFishMood())
        {
            case eFishMood.Normal:
                return fPassedTimeInSeconds / 60 >= MINUTES_HAPPY_STATE;

            case eFishMood.Agressive:
                return fPassedTimeInSeconds / 60 >= MINUTES_AGRESSIVE_STATE;

            case eFishMood.Depressed:
                return fPassedTimeInSeconds / 60 >= MINUTES_DEPRESSED_STATE;

            default:
                return fPassedTimeInSeconds / 60 >= MINUTES_DEPRESSED_STATE;
        }
	}

    public static int Points
    {
        get
        {
			return mPoints;
        }
    }

    /// <summary>
    /// Adds with no check, so a negative value lowers the total; saves and raises the event even
    /// when nPoints is 0.
    /// </summary>
    public static void AddPoints(int nPoints)
    {
        mPoints += nPoints;
		PlayerPrefs.SetInt("Points",mPoints);

        if (EventNumPointsChanged != null)
        {
            EventNumPointsChanged(mPoints);
        }
    }

    public int AddPointsBasedOnMood( float fPassedTimeInSeconds )
    {
        int nPoints = 0;

                    // Whole points only, truncated: 1500 seconds in Normal gives 1500 / 600 = 2.5,
                    // stored as 2, and the leftover 300 seconds are not carried over.
                    nPoints = (int)(fPassedTimeInSeconds / (60 * GetTimeBasedOnMood()));
        AddPoints(nPoints);

        return nPoints;
    }

    /// <summary>
    /// Same mood-to-minutes mapping that HasNewPoints uses.
    /// </summary>
    public int GetTimeBasedOnMood()
    {
        switch (getFishMood())
        {
            case eFishMood.Normal:
                return MINUTES_HAPPY_STATE;

            case eFishMood.Agressive:
                return MINUTES_AGRESSIVE_STATE;

            case eFishMood.Depressed:
                return MINUTES_DEPRESSED_STATE;

            default:
                return MINUTES_DEPRESSED_STATE;
        }
    }

    /// <summary>
    /// Converts minutes to whole points at 10 per point (25 minutes give 2) and, unlike AddPoints,
    /// saves and raises the event only when at least one point results.
    /// </summary>
    public static int AddPointsHappyState(int nMinutes)
    {
        int nPointToAdd = CalcPointsHappyState(nMinutes);

        if (nPointToAdd > 0)
        {
            mPoints += nPointToAdd;
            PlayerPrefs.SetInt("Points", mPoints);

            if (EventNumPointsChanged != null)
            {
                EventNumPointsChanged(mPoints);
            }
        }

        return nPointToAdd;
    }

    public static int CalcPointsHappyState(int nMinutes)
    {
        return nMinutes / MINUTES_HAPPY_STATE;
    }

    /// <summary>
    /// Inverse of CalcPointsHappyState: 2 points correspond to 20 minutes, or 1200 seconds from
    /// CalcTimeHappyStateSeconds.
    /// </summary>
    public static int CalcTimeHappyStateMinutes(int nPoints)
    {
        return nPoints * MINUTES_HAPPY_STATE;
    }

    public static int CalcTimeHappyStateSeconds(int nPoints)
    {
        return nPoints * MINUTES_HAPPY_STATE * 60;
    }

   // ---------------------------------------agresywny

    public static int AddPointsAgressiveState(int nMinutes)
    {
        // Same flow as the happy-state version at 20 minutes per point: 45 minutes give 2 points.
        int nPointToAdd = CalcPointsAgressiveState(nMinutes);

        if (nPointToAdd > 0)
        {
            mPoints += nPointToAdd;
            PlayerPrefs.SetInt("Points", mPoints);

            if (EventNumPointsChanged != null)
            {
                EventNumPointsChanged(mPoints);
            }
        }

        return nPointToAdd;
    }

    public static int CalcPointsAgressiveState(int nMinutes)
    {
        return nMinutes / MINUTES_AGRESSIVE_STATE;
    }

    public static int CalcTimeAgressiveStateMinutes(int nPoints)
    {
        return nPoints * MINUTES_AGRESSIVE_STATE;
    }

    public static int CalcTimeAgressiveStateSeconds(int nPoints)
    {
        return nPoints * MINUTES_AGRESSIVE_STATE * 60;
    }

   // ---------------------------------------Depresywny
    public static int AddPointsDepressedState(int nMinutes)
    {
        // Same flow at 100 minutes per point: 250 minutes give 2 points.
        int nPointToAdd = CalcPointsDepressedState(nMinutes);

        if (nPointToAdd > 0)
        {
            mPoints += nPointToAdd;
            PlayerPrefs.SetInt("Points", mPoints);

            if (EventNumPointsChanged != null)
            {
                EventNumPointsChanged(mPoints);
            }
        }

        return nPointToAdd;
    }

    public static int CalcPointsDepressedState(int nMinutes)
    {
        return nMinutes / MINUTES_DEPRESSED_STATE;
    }

    public static int CalcTimeDepressedStateMinutes(int nPoints)
    {
        return nPoints * MINUTES_DEPRESSED_STATE;
    }

    public static int CalcTimeDepressedStateSeconds(int nPoints)
    {
        return nPoints * MINUTES_DEPRESSED_STATE * 60;
    }

    //--------------------------------------

    public static void RefreshPoints()
    {
        // Reloads the total without raising EventNumPointsChanged, so listeners keep the old value
        // until the next add.
        mPoints = PlayerPrefs.GetInt("Points", 0);
    }

    /// <summary>
    /// Stores year, month, day, hour and minute under five separate keys; seconds are dropped.
    /// </summary>
    public static void SaveDate( DateTime date )
    {
        DataYear = date.Year;
        DataMonth = date.Month;
        DataDay = date.Day;
        DataHour = date.Hour;
        DataMinute = date.Minute;
    }
	
	/// <summary>
	/// Write-through pattern used by every property below: the getter returns the cached field, the
	/// setter updates the field and the key Awake reads it from, so key spellings must match in
	/// both places.
	/// </summary>
	public static int SelectedTheme
	{
		get
		{
			return mSelectedTheme;
		}
		set
		{
			mSelectedTheme = value;
            PlayerPrefs.SetInt("Selected Theme", value);
		}
	}
	
	public static int ClockType
	{
		get
		{
			return mClockType;
		}
		set 
		{
			mClockType = value;
			PlayerPrefs.SetInt("Clock Type",value);
		}
	}
	
	public static int BubblesSound
	{
		get
		{
			return mBubblesSound;
		}
		set
		{
			mBubblesSound = value;
			PlayerPrefs.SetInt("Bubbles Sound",value);
		}
	}
	
	public static int CameraType
	{
		get
		{
			return mCameraType;
		}
		set
		{
			mCameraType = value;
			PlayerPrefs.SetInt("Camera Type",value);
		}
	}
	
	/// <summary>
	/// Stored under "Status glod"; getFishMood compares it with the hunger thresholds, so changing
	/// it can change the mood and the rate of points.
	/// </summary>
	public static int HungerMinutes
	{
		get
		{
			return mStatusGlodu;
		}
		set
		{
			mStatusGlodu = value;
			PlayerPrefs.SetInt("Status glod",value);
		}
	}
	
	/// <summary>
	/// Saved as the enum's integer value and cast back in Awake.
	/// </summary>
	public static Jedzenie.EFoodType FoodType
	{
		get
		{
			return mFoodColor;
		}
		set
		{
			mFoodColor = value;
			PlayerPrefs.SetInt("FoodType",(int)value);
		}
	}
	
	public static int MoveableItem
	{
		get
		{
			return mMoveableItem;
		}
		set 
		{
			mMoveableItem = value;
			PlayerPrefs.SetInt("MoveableItem",value);
		}
	}
		
	public static int RatingsAskingAllowed
	{
		get
		{
			return mRatingsAskingAllowed;
		}
		set
		{
			mRatingsAskingAllowed = value;
			PlayerPrefs.SetInt("RatingsAskingAllowed",value);
		}
	}
	
	public static int StandbyText
	{
		get
		{
			return mStandbyText;
		}
		set
		{
			mStandbyText = value;
			PlayerPrefs.SetInt("Standby Text",value);
		}
	}
	
	public static int FirstTime
	{
		get
		{
			return mFirstTime;
		}
		set
		{
			mFirstTime = value;
			PlayerPrefs.SetInt("FirstTime",value);
		}
	}
	
	public static int GUIClock
	{
		get
		{
			return mGUIClock;
		}
		set
		{
			mGUIClock = value;
			PlayerPrefs.SetInt("GUIClock",value);
		}
	}
	
	public static int ExtraPoints
	{
		get
		{
			return mExtraPoints;
		}
		set
		{
			mExtraPoints = value;
			PlayerPrefs.SetInt("ExtraPoints",value);
		}
	}
	
	public static int MinutOdWlaczenia
	{
		get
		{
			return mMinutOdWlaczenia;
		}
		set
		{
			mMinutOdWlaczenia = value;
			PlayerPrefs.SetInt("MinutOdWlaczenia",value);
		}
	}
	
	public static int NewItem
	{
		get
		{
			return mNewItem;
		}
		set
		{
			mNewItem = value;
			PlayerPrefs.SetInt("NewItem",value);
		}
	}
	
	public static int ThemeEnabled
	{
		get
		{
			return mThemeEnabled;
		}
		set
		{
			mThemeEnabled = value;
			PlayerPrefs.SetInt("Theme Enabled",value);
		}
	}
	
	public static int JedzenieSelected
	{
		get
		{
			return mJedzenieSelected;
		}
		set
		{
			mJedzenieSelected = value;
			PlayerPrefs.SetInt("JedzenieSelected",value);
		}
	}
	
	public static int Statistics_DayVisits
	{
		get
		{
			return mStatistics_DayVisits;
		}
		set
		{
			mStatistics_DayVisits = value;
			PlayerPrefs.SetInt("Statistics_DayVisits",value);
		}
	}
	
	public static int Statistics_Feed
	{
		get
		{
			return mStatistics_Feed;
		}
		set
		{
			mStatistics_Feed = value;
			PlayerPrefs.SetInt("Statistics_Feed",value);
		}
	}
	
	public static int Statistics_PlayWith
	{
		get
		{
			return mStatistics_PlayWith;
		}
		set
		{
			mStatistics_PlayWith = value;
			PlayerPrefs.SetInt("Statistics_PlayWith",value);
		}
	}
	
	public static int Statistics_Terror
	{
		get
		{
			return mStatistics_Terror;
		}
		set
		{
			mStatistics_Terror = value;
			PlayerPrefs.SetInt("Statistics_Terror",value);
		}
	}
	
	public static int DataYear
	{
		get
		{
			return mDataYear;
		}
		set
		{
			mDataYear = value;
			PlayerPrefs.SetInt("Data Year",value);
		}
	}
	
	public static int DataMonth
	{
		get
		{
			return mDataMonth;
		}
		set
		{
			mDataMonth = value;
			PlayerPrefs.SetInt("Data Month",value);
		}
	}
	
	public static int DataDay
	{
		get
		{
			return mDataDay;
		}
		set
		{
			mDataDay = value;
			PlayerPrefs.SetInt("Data Day",value);
		}
	}
	
	public static int DataHour
	{
		get
		{
			return mDataHour;
		}
		set
		{
			mDataHour = value;
			PlayerPrefs.SetInt("Data Hour",value);
		}
	}
	
	public static int DataMinute
	{
		get
		{
			return mDataMinute;
		}
		set
		{
			mDataMinute = value;
			PlayerPrefs.SetInt("Data Minute",value);
		}
	}
    
	/// <summary>
	/// Tutorial chooses its step from this value; the tutorial sets 21 when finished.
	/// </summary>
	public static int CurrentStage
	{
		get
		{
			return mCurrentStage;
		}
		set
		{
			mCurrentStage = value;
			PlayerPrefs.SetInt("CurrentStage",value);
		}
	}
    
	/// <summary>
	/// Only a stored 1 reads as true; the setter always writes 1 or 0.
	/// </summary>
	public static bool BabyModeEnabled
	{
		get
		{
			bool bBabyMode = false;
			
            if (m_nBabyModeEnabled == 1)
                bBabyMode = true;
			
            return bBabyMode;
		}
		set
		{
            if (value)
            {
                PlayerPrefs.SetInt("BabyModeEnabled", 1);
                m_nBabyModeEnabled = 1;
            }
            else
            {
                PlayerPrefs.SetInt("BabyModeEnabled", 0);
                m_nBabyModeEnabled = 0;
            }
		}
	}

	/// <summary>
	/// Writes the cache and a key built from the id, for example id 5 gives "Item|5| Enabled".
	/// </summary>
	public static void setItemEnabled(int aID, int aValue)
	{
		mItemsEnabled[aID] = aValue;
		PlayerPrefs.SetInt("Item|"+aID+"| Enabled",aValue);
	}
	
	/// <summary>
	/// The first call for an id loads its key, defaulting to 0; later calls return the cached
	/// value.
	/// </summary>
	public static int getItemEnabled(int aID)
	{
		if(mItemsEnabled[aID] == -1)
		{
			mItemsEnabled[aID] = PlayerPrefs.GetInt("Item|"+aID+"| Enabled",0);	
		}
		return mItemsEnabled[aID];
	}
	
	public static void setItemNew(int aID, int aValue)
	{
		mItemsNew[aID] = aValue;
		PlayerPrefs.SetInt("Item|"+aID+"| New",aValue);
	}
	
	public static int getItemNew(int aID)
	{
		if(mItemsNew[aID] == -1)
		{
			mItemsNew[aID] = PlayerPrefs.GetInt("Item|"+aID+"| New",0);	
		}
		return mItemsNew[aID];
	}
	
	/// <summary>
	/// Same caching scheme as the Enabled table, under keys ending in "| BuyPoints".
	/// </summary>
	public static void setItemBuyPoints(int aID, int aValue)
	{
		mItemsBuyPoints[aID] = aValue;
		PlayerPrefs.SetInt("Item|"+aID+"| BuyPoints",aValue);
	}
	
	public static int getItemBuyPoints(int aID)
	{
		if(mItemsBuyPoints[aID] == -1)
		{
			mItemsBuyPoints[aID] = PlayerPrefs.GetInt("Item|"+aID+"| BuyPoints",0);	
		}
		return mItemsBuyPoints[aID];
	}
}
