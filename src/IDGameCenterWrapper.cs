/*
 * Keeps leaderboard scores and achievement progress in memory caches, writes them to secure
 * preferences when the app pauses, and reloads them on startup so they can be sent again once the
 * leaderboard service is signed in. Platform subclasses override the virtual hooks for readiness,
 * login, showing, reporting and submitting. The base class supplies the caches, the
 * sign-in-then-retry flow and the static events. A show call that finds the service not ready
 * stores itself as a pending action and starts login; EvPlayerAuthenticated runs and clears that
 * action before raising the public event, and a failed login drops it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class IDGameCenterWrapper : TSingleton<IDGameCenterWrapper>
{
#region Protected var
	protected bool m_bSystemAllowChallenges = false;
	
	/// <summary>
	/// Pending parameterless action, run once by EvPlayerAuthenticated and cleared there or on
	/// failure. Only one can wait at a time, so a second request made before login finishes
	/// replaces the first.
	/// </summary>
	protected Action m_LoginCallback;
	/// <summary>
	/// Pending action that takes a string; its argument is held in m_strLoginCallback_val and reset
	/// to empty together with it.
	/// </summary>
	protected Action<string> m_LoginCallback_string;
	protected string m_strLoginCallback_val = string.Empty;
	
	/// <summary>
	/// Best score per leaderboard ID waiting to be submitted. CacheScore keeps only the highest
	/// value, and entries survive restarts through SaveCashedLeaderboards and
	/// LoadCachedLeaderboards.
	/// </summary>
	protected Dictionary<string, long> m_vCashedLeaderboards 				= new Dictionary<string, long>();
	/// <summary>
	/// Achievement IDs reported at 100 percent or more. Once an ID is here, ReportAchievement
	/// ignores later reports of it, and IsAchievementCompleted answers from this set.
	/// </summary>
	protected Dictionary<string, float> m_vCompletedAchievements 			= new Dictionary<string, float>();
	/// <summary>
	/// Latest reported percent per achievement, held until the service confirms it. Each report
	/// overwrites the value rather than keeping the maximum.
	/// </summary>
	protected Dictionary<string, float> m_vCashedAchievements		 		= new Dictionary<string, float>();
	
	/// <summary>
	/// Friends keyed by player ID, looked up by GetFriend.
	/// </summary>
	protected Dictionary<string, GCFriend> m_vFriends 						= new Dictionary<string, GCFriend>();	
	/// <summary>
	/// Leaderboard ID mapped to player ID mapped to friend; filled from loaded scores and read by
	/// GetAppFriend.
	/// </summary>
	protected Dictionary<string, Dictionary<string, GCFriend>> m_vAppGCFriends = new Dictionary<string, Dictionary<string, GCFriend>>();
	
#endregion Protected var
	
	
#region Events
	/*****************************FIRE EVENT*******************/
	
	// Event when player login succeeded
	public static event Action EventPlayerAuthenticated;
	// Event error when player login failed
	public static event Action EventPlayerAuthenticatedFailed;
	// Event error when player logout
	public static event Action EventLogOutCompleted;
	// Event riceives all data for friends who play this game
 	public static event Action<string, Dictionary<string, GCFriend>> EventFinishedRetrieveAppFriends;
	// Event failed receive all data for friends who play this game
 	public static event Action EventFailedRetrieveAppFriends;
	// Event failed because there is no data for apps firend
	public static event Action EventNoAppFriendsRetrieved;
	// Event riceves photo for that player
	public static event Action<string> EventProfilePhotoLoaded;
	// Event finished retrieving friends for player
	public static event Action EventRetrieveFriendsFinished;
	// Event fild retrieve friends for player
	public static event Action EventRetrieveFriendsFailed;
#endregion
	
#region Properties
	public bool SystemAllowChallenges
	{
		get { return m_bSystemAllowChallenges; }
	}
#endregion
	
	/**********************************************************************/
	protected override void Awake()
	{
		base.Awake();
		// Only the instance that is the registered singleton loads the caches. A duplicate
		// component therefore does not read the stored counts and then reset them to zero.
		if (this == IDGameCenterWrapper.singleton)
		{
			LoadCachedLeaderboards();
			LoadCachedAchievements();
		}
	}
	
	/**********************************************************************/
	protected override void OnDestroy()
	{
		if (this == IDGameCenterWrapper.singleton)
		{
		}
		base.OnDestroy();	
	}
	
	/**********************************************************************/
	protected virtual void OnApplicationPause(bool bPause)
	{
		// Caches are saved only on the pause transition. On resume the in-memory caches are still
		// current, so nothing is read back.
		if (bPause)
		{
			// Save cashed
			SaveCashedLeaderboards();
			SaveCashedAchievements();
		}
	}
	
	/**********************************************************************/
	public virtual bool IsGameCenterReady()
	{
		return false;
	}
	
	/**********************************************************************/
	public virtual void LoginToGameCenter()
	{
	}
	
	/**********************************************************************/
	public virtual void SignOut()
	{
	}
	
	/**********************************************************************/
	protected void FireEventLogOutCompleted()
	{
		// The silent-login preference is set to 0 before listeners are notified, so it is already
		// off when handlers run.
		PlayerPrefsWrapper.SetInt("SilentLogInEnabled", 0);
		
		if (EventLogOutCompleted != null)
		{
			EventLogOutCompleted();
		}
	}
	
	/**********************************************************************/
	public virtual string GetPlayerIdentifier()
	{
		// When the local file exists, the player ID is its text. Otherwise a warning is logged and
		// a fixed identifier is returned instead of failing.
		if (!File.Exists("c:/SocialEmulator/gc_id.txt"))
		{
			Debug.LogWarning("Brak pliku c:/SocialEmulator/gc_id.txt !!!");
			return "ALI_ID";
		}
		return File.ReadAllText("c:/SocialEmulator/gc_id.txt");
	}
	
	/**********************************************************************/
	public virtual string GetPlayerAlias()
	{
		return "ALI_ALIAS";
	}
	
	/**********************************************************************/
	public virtual Texture2D GetPlayerPhoto(string strPlayedID)
	{
		Texture2D texRetValue = null;
		return texRetValue;
	}
	
	/**********************************************************************/
	public virtual void LoadProfilePhotoForLocalPlayer()
	{
	}
	
	/**********************************************************************/
	public virtual void ShowLeaderboard()
	{
		// When ready, cached scores are sent first. Otherwise this overload becomes the pending
		// action and login starts, so EvPlayerAuthenticated calls it again after sign-in succeeds.
		if (IsGameCenterReady())
		{
			// submit cashed scores when game center show methode is called
			SubmitSavedScore();
		}
		else
		{
			// Login first
			m_LoginCallback = ShowLeaderboard;	
			LoginToGameCenter();
		}
	}
	
	/**********************************************************************/
	public virtual void ShowLeaderboard(string strLeaderboardID)
	{
		if (IsGameCenterReady())
		{
			// submit cashed scores when game center show methode is calle
			SubmitSavedScore();
		}
		else
		{
			// Login first
			m_LoginCallback_string = ShowLeaderboard;
			// The leaderboard ID is kept so the replay shows the same board. It is reset to empty
			// after the replay or after a failure.
			m_strLoginCallback_val = strLeaderboardID;
			LoginToGameCenter();
		}
	}
	
	/**********************************************************************/
	public virtual void ShowAchievements()
	{
		if (IsGameCenterReady())
		{
			SubmitSavedAchievements();
		}
		else
		{
			// Login first
			m_LoginCallback = ShowAchievements;	
			LoginToGameCenter();
		}
	}
	
	/**********************************************************************/
	public virtual void ShowGCPanel()
	{
	}
	
	/**********************************************************************/
	public virtual void ReportScore(long lScore, string strLeaderboardName, bool bReportOnFacebook)
	{
		// The score is cached before the readiness check, so it is kept for a later submission
		// even when the service is offline.
		CacheScore(lScore, strLeaderboardName);
		
		if (IsGameCenterReady())
		{
		}
	}
	
	/**********************************************************************/
	public virtual void ReportAchievement(string strAchievementID)
	{
		// Reporting without a percent treats the achievement as fully completed (100).
		ReportAchievement(strAchievementID, 100.0f);
	}
	
	/**********************************************************************/
	public virtual void ReportAchievement(string strAchievementID, float fPercent)
	{
		// An ID that is already completed returns at once, so repeat reports neither touch the
		// cache nor resubmit. Reporting 50 and then 100 caches 50, then marks the ID completed and
		// caches 100; a later 100 is ignored.
		if (!m_vCompletedAchievements.ContainsKey(strAchievementID))
		{
			// Only 100 or more marks completion. A partial value such as 40 is only cached and can
			// be reported again.
			if (fPercent >= 100.0f)
			{
				m_vCompletedAchievements.Add(strAchievementID, fPercent);
			}
			
			// Chash achievement before you submit it!!
			CacheAchievements(strAchievementID, fPercent);
			
			if (IsGameCenterReady())
			{
			}
		}
	}
	
	/**********************************************************************/
	public virtual void RetrieveAppFriends(string strLeadernboardID, int nStartIndex, int nRange)
	{
	}
	
	/**********************************************************************/
	public virtual void RetrieveFriends(bool bLoadPhoto)
	{
	}
	
	/**********************************************************************/
	public GCFriend GetAppFriend(string strLeaderboardID, string strFriendID)
	{
		// Both levels are checked, so an unknown leaderboard or player returns null instead of
		// throwing KeyNotFoundException.
		if (m_vAppGCFriends.ContainsKey(strLeaderboardID) && 
		   m_vAppGCFriends[strLeaderboardID].ContainsKey(strFriendID))
		{
			return m_vAppGCFriends[strLeaderboardID][strFriendID];
		}
		
		return null;
	}

	/**********************************************************************/
	public GCFriend GetFriend(string strFriendID)
	{
		if (m_vFriends.ContainsKey(strFriendID))
		{
			return m_vFriends[strFriendID];
		}
		
		return null;
	}

	/**********************************************************************/
	protected void CacheAchievements(string strAchievementName, float fPercent)
	{
		// The latest value always replaces the old one, so a later report of 80 overwrites an
		// earlier 90.
		if (m_vCashedAchievements.ContainsKey(strAchievementName))
		{
			m_vCashedAchievements[strAchievementName] = fPercent;
		}
		else
		{
			m_vCashedAchievements.Add(strAchievementName, fPercent);
		}
	}

	/**********************************************************************/
	public virtual void SubmitSavedAchievements()
	{
	}

	/**********************************************************************/
	public virtual void SubmitCompletedAchievements()
	{
	}
	
	/**********************************************************************/
	public virtual bool IsAchievementCompleted(string strAchievementID)
	{
		return m_vCompletedAchievements.ContainsKey(strAchievementID);
	}

	/**********************************************************************/
	protected void SaveCashedAchievements()
	{
		//Chashed
		int nNumAchievements = m_vCashedAchievements.Count;
		// When nothing is cached, the previously stored count and entries are left as they are.
		if (nNumAchievements > 0)
		{
			Dictionary<string, float>.Enumerator iterator = m_vCashedAchievements.GetEnumerator();
		
			// Entries go under indexed keys in the dictionary's enumeration order. Three entries
			// become Achieve_Cashed_id0 to id2, each with a matching Achieve_Cashed_val key.
			PlayerPrefsWrapper.SetIntSecure("NumCashedAchievements", nNumAchievements);
		
			int nCount = 0;	
			while (iterator.MoveNext())
			{
				PlayerPrefsWrapper.SetStringSecure("Achieve_Cashed_id" + nCount, iterator.Current.Key);
				PlayerPrefsWrapper.SetFloatSecure("Achieve_Cashed_val" + nCount, iterator.Current.Value);
				++nCount;
			}
		}
		
		// Completed
		int nCompletedAchievements = 0;
		
		Dictionary<string, float>.Enumerator complIterator = m_vCompletedAchievements.GetEnumerator();
		while (complIterator.MoveNext())
		{
			// Entries with value 0 are skipped, and only written entries are counted, so the
			// indices stay contiguous. Values {100, 0, 100} write indices 0 and 1 and a count of
			// 2.
			if (complIterator.Current.Value == 0.0f)
			{
				continue;
			}
			
			PlayerPrefsWrapper.SetStringSecure("Achieve_Complete_id" + nCompletedAchievements, complIterator.Current.Key);
			PlayerPrefsWrapper.SetFloatSecure("Achieve_Complete_val" + nCompletedAchievements, complIterator.Current.Value);
			
			++nCompletedAchievements;
		}
		
		// The completed count is written even when it is zero, replacing any earlier count.
		PlayerPrefsWrapper.SetIntSecure("NumCompletedAchievements", nCompletedAchievements);
	}
	
	/**********************************************************************/
	protected void LoadCachedAchievements()
	{
		//Chashed
		int nNumAchievements = PlayerPrefsWrapper.GetIntSecure("NumCashedAchievements", 0);
		
		string strAchievement = string.Empty;
		// Each stored pair goes through CacheAchievements, so the stored value overwrites any
		// in-memory entry with the same ID. Empty IDs, which is what missing keys return, are
		// skipped.
		for (int i = 0; i < nNumAchievements; ++i)
		{
			strAchievement = PlayerPrefsWrapper.GetStringSecure("Achieve_Cashed_id" + i, string.Empty);
			if (strAchievement != string.Empty)
			{
				CacheAchievements(strAchievement, PlayerPrefsWrapper.GetFloatSecure("Achieve_Cashed_val" + i, 0.0f));
			}
		}
		
		// The count is reset after reading, so these entries load only once. They reach storage
		// again only through the next SaveCashedAchievements on pause.
		PlayerPrefsWrapper.SetIntSecure("NumCashedAchievements", 0);
		
		// Completed
		int nCompletedAchievements = PlayerPrefsWrapper.GetIntSecure("NumCompletedAchievements", 0);
		for (int i = 0; i < nCompletedAchievements; ++i)
		{
			strAchievement = PlayerPrefsWrapper.GetStringSecure("Achieve_Complete_id" + i, string.Empty);
			// In-memory completed entries win over stored ones. A missing value loads as 0, and
			// the next save then skips that entry.
			if (strAchievement != string.Empty && !m_vCompletedAchievements.ContainsKey(strAchievement))
			{
				m_vCompletedAchievements[strAchievement] = PlayerPrefsWrapper.GetFloatSecure("Achieve_Complete_val" + i, 0.0f);
			}
		}
		
		PlayerPrefsWrapper.SetIntSecure("NumCompletedAchievements", 0);
	}
	
	/**********************************************************************/
	protected void SaveCashedLeaderboards()
	{
		int nLeaderboardsCount = m_vCashedLeaderboards.Count;
		if (nLeaderboardsCount > 0)
		{
			PlayerPrefsWrapper.SetIntSecure("NumCashedLeaderboard", nLeaderboardsCount);
			
			// Keys follow the same indexed pattern: Leaderboard_id0 with Leaderboard_val0, and so
			// on.
			int nCount = 0;
			Dictionary<string, long>.Enumerator iterator = m_vCashedLeaderboards.GetEnumerator();
			while (iterator.MoveNext())
			{
				PlayerPrefsWrapper.SetStringSecure("Leaderboard_id" + nCount, iterator.Current.Key);
				PlayerPrefsWrapper.SetIntSecure("Leaderboard_val" + nCount, (int)iterator.Current.Value);
				++nCount;
			}
		}
	}
	
	/**********************************************************************/
	protected void CacheScore(long lScore, string strLeaderboardName)
	{
		// Keeps the highest score per leaderboard. Caching 120 and then 90 leaves 120; a later 150
		// replaces it.
		if (!m_vCashedLeaderboards.ContainsKey(strLeaderboardName))
		{
			m_vCashedLeaderboards.Add(strLeaderboardName, lScore);
		}
		else
		if (m_vCashedLeaderboards[strLeaderboardName] < lScore)
		{
			m_vCashedLeaderboards[strLeaderboardName] = lScore;
		}
	}

	/**********************************************************************/
	public virtual void SubmitSavedScore()
	{
	}

	/**********************************************************************/
	protected void LoadCachedLeaderboards()
	{
		int nLeaderboardsCount = PlayerPrefsWrapper.GetIntSecure("NumCashedLeaderboard", 0);
		
		string strLeaderboard = string.Empty;
		for (int i = 0; i < nLeaderboardsCount; ++i)
		{
			strLeaderboard = PlayerPrefsWrapper.GetStringSecure("Leaderboard_id" + i, string.Empty);
			if (strLeaderboard != string.Empty)
			{
				// Loading goes through CacheScore, so when a score for the same leaderboard is
				// already in memory, the higher of the two is kept.
				CacheScore(PlayerPrefsWrapper.GetIntSecure("Leaderboard_val" + i, 0), strLeaderboard);
			}
		}

		// Resetting the count means the stored scores load once; the next pause writes the current
		// cache again.
		PlayerPrefsWrapper.SetIntSecure("NumCashedLeaderboard", 0);		
	}
	
	/**********************************************************************/
	protected void EvFailedRetrievedAppFriends(string strError)
	{
		// The error text is not passed on; listeners only learn that the retrieval failed.
		if (EventFailedRetrieveAppFriends != null)
		{
			EventFailedRetrieveAppFriends();
		}
	}
	
	/**********************************************************************/
	protected void FireEventFinishedRetrieveAppFriends(string strLeaderboardID, Dictionary<string, GCFriend> vAppGCFriends)
	{
		// Like the other Fire helpers, this checks for null, so raising an event with no
		// subscribers does nothing.
		if (EventFinishedRetrieveAppFriends != null)
		{
			EventFinishedRetrieveAppFriends(strLeaderboardID, vAppGCFriends);
		}
	}

	/**********************************************************************/
	protected void FireEventNoAppFriendsRetrieved()
	{
		if (EventNoAppFriendsRetrieved != null)
		{
			EventNoAppFriendsRetrieved();
		}
	}
	
	/**********************************************************************/
	protected void FireEventProfilePhotoLoaded(string strPlayerID)
	{
		if (EventProfilePhotoLoaded != null)
		{
			EventProfilePhotoLoaded(strPlayerID);
		}
	}
	
	/**********************************************************************/
	protected void FireEventRetrieveFriendsFinished()
	{
		if (EventRetrieveFriendsFinished != null)
		{
			EventRetrieveFriendsFinished();
		}
	}
	
	/**********************************************************************/
	protected virtual void EvPlayerAuthenticated()
	{
		// When Authentificate run cashed game center messages
		if (m_LoginCallback != null)
		{
			// The pending action runs before the public event, so a stored ShowLeaderboard or
			// ShowAchievements executes before other listeners react.
			m_LoginCallback();
		}
		
		// Cleared after the call so it runs once. If the action stores a new pending action
		// because the service is still not ready, that new action is dropped here.
		m_LoginCallback = null;
		
		// When Authentificate run cashed game center messages with string
		if (m_LoginCallback_string != null)
		{
			m_LoginCallback_string(m_strLoginCallback_val);
		}
		
		m_LoginCallback_string = null;
		// The string action and its argument are reset together, so the next stored request starts
		// clean.
		m_strLoginCallback_val = string.Empty;
		
		// Event player authentificated
		if (EventPlayerAuthenticated != null)
		{
			EventPlayerAuthenticated();
		}
	}

	/**********************************************************************/
	protected virtual void EvPlayerAuthenticatedFailed(string strError)
	{
		// Failure drops pending actions, so a show request made before a failed login is not
		// replayed by a later successful one.
		m_LoginCallback = null;
		m_LoginCallback_string = null;
		m_strLoginCallback_val = string.Empty;
		
		// Event player auth faild
		if (EventPlayerAuthenticatedFailed != null)
		{
			EventPlayerAuthenticatedFailed();
		}
	}
	
	/**********************************************************************/
	protected void EvLoadFriendsDataFailed(string data)
	{
		// Event load frinds failed
		if (EventRetrieveFriendsFailed != null)
		{
			EventRetrieveFriendsFailed();
		}
	}
	
	/**********************************************************************/
	public bool CanSubmitData(bool bShowAlert)
	{
		// Test internet conection
		if (!SystemManager.IsInternetConnection)
		{	
			// Network reachability is checked before sign-in state, so with no network only the
			// connection alert appears. With bShowAlert false, the method just returns false.
			if (bShowAlert)
			{
				EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "No internet connection!", new string[]{"OK"});
			}
			return false;
		}
		
		// Test game center connection
		if (!IsGameCenterReady())
		{
			if (bShowAlert)
			{
				EtceteraWrapper.ShowAlertWithTitleMessageAndButtons("Error!", "Please login to Game Center!", new string[]{"OK"});
			}
			return false;
		}
		
		// True only when a network is reachable and the platform reports the service ready.
		return true;
	}
	
	/**********************************************************************/
	public static bool CanSendChallengeOsVersion()
	{
		// Passes 6.0 as the minimum OS version and returns whatever Util reports.
		return Util.IsMinOSVersion(6.0f);
	}
	
	/**********************************************************************/
	[System.Diagnostics.Conditional("DEBUG_GC")]
	protected void Log(string strLog)
	{
		// The Conditional attribute removes calls to Log, and the evaluation of their arguments,
		// unless DEBUG_GC is defined.
		Debug.Log(strLog);
	}
	
	
	/// <summary>
	/// Data for one player entry. It can be built from a Play Games score, copied from another
	/// instance, or stored in preferences under a per-category key scheme; none of its own methods
	/// set _Avatar.
	/// </summary>
	public class GCFriend
	{
		public string _Id;
		public string _Alias;
		public string _AvatarPath;
		public string _Category;
		
		public long _Value 	= 0;
		public int _Rank	= 0;
		
		public Texture2D _Avatar = null;
		
		/**************************************/
		public GCFriend( GPGScore coScore )
		{
			Init( coScore );
		}
		
		public GCFriend( )
		{
			
		}
		/**************************************/
		public GCFriend( string strID, string strAlias, string strAvatarPath )
		{
			_Id			= strID;
			_Alias		= strAlias;
			_AvatarPath = strAvatarPath;
			_Value 		= 0;
		}
		
		/**************************************/
		public GCFriend( GCFriend gcFriend )
		{
			Init( gcFriend );
		}
		
		/**************************************/
		public void Init( GPGScore coScore )
		{
			// Copies the score fields and leaves _Avatar alone, so re-initializing an existing
			// friend keeps a texture that was already loaded.
			_AvatarPath = coScore.avatarUrl;
			
			_Id = coScore.playerId;
			_Alias = coScore.displayName;
			
			_Value = Convert.ToInt64( coScore.value );
			_Category = coScore.leaderboardId;
			_Rank = (int)coScore.rank;
		}
		
		/**************************************/
		public void Init( GCFriend gcFriend )
		{
			// Copies every field except _Avatar, so a copy made through the constructor starts
			// with no texture.
			_Id				= gcFriend._Id;
			_AvatarPath		= gcFriend._AvatarPath;
			_Alias 			= gcFriend._Alias;
			_Value 			= gcFriend._Value;
			_Category 		= gcFriend._Category;
			_Rank			= gcFriend._Rank;
		}
		
		/********************************************/
		public void Save(int nIndex, string strCategory)
		{
			// The index maps to the ID; category "weekly" with index 3 gives FTBID_weekly3. The
			// other fields are keyed by category plus ID. Alias uses the secure setter and the
			// rest use plain setters, and Load must read each one the same way.
			PlayerPrefsWrapper.SetString("FTBID_" + strCategory + nIndex, _Id);
			PlayerPrefsWrapper.SetStringSecure("FTB_" + strCategory + _Id + "_Alias", _Alias);
			PlayerPrefsWrapper.SetString("FTB_" + strCategory + _Id + "_AvatarPath", _AvatarPath);
			PlayerPrefsWrapper.SetString("FTB_" + strCategory + _Id + "_Category", _Category);
			PlayerPrefsWrapper.SetInt("FTB_" + strCategory + _Id + "_Value", (int)_Value);
			PlayerPrefsWrapper.SetInt("FTB_" + strCategory + _Id + "_Rank", _Rank);
		}
		
		/********************************************/
		public void Load(int nIndex, string strCategory)
		{
			// The ID must be read first because every other key is built from it. A missing index
			// yields an empty ID, and the remaining lookups then use keys with no ID part.
			_Id = PlayerPrefsWrapper.GetString("FTBID_" + strCategory + nIndex, string.Empty);
			_Alias = PlayerPrefsWrapper.GetStringSecure("FTB_" + strCategory + _Id + "_Alias", string.Empty);
			_AvatarPath = PlayerPrefsWrapper.GetString("FTB_" + strCategory + _Id + "_AvatarPath", string.Empty);
			_Category = PlayerPrefsWrapper.GetString("FTB_" + strCategory + _Id + "_Category", string.Empty);
			_Value = PlayerPrefsWrapper.GetInt("FTB_" + strCategory + _Id + "_Value", 0);
			_Rank = PlayerPrefsWrapper.GetInt("FTB_" + strCategory + _Id + "_Rank", 0);
		}
	}
}
