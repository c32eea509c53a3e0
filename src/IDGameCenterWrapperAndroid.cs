/*
 * Implements the wrapper on Play Games Services. The singleton subscribes to GPGManager events in
 * Awake and unsubscribes in OnDestroy, and those callbacks drive the base class's state.
 * Authentication success sets a private flag, fetches local player info and replays pending show
 * requests; failure or sign-out clears the flag. Scores and achievements are cached first and
 * submitted when ready, and success callbacks remove them from the caches. Silent sign-in is tried
 * at start and on resume, gated by a persisted flag that records when the player cancelled or
 * signed out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IDGameCenterWrapperAndroid : IDGameCenterWrapper
{
	public const string GOOGLE_PLAY_CLIENT_ID = "YOUR_GOOGLE_PLAY_CLIENT_ID";
	
	/// <summary>
	/// Set to true only by the success callback and cleared on failure or sign-out.
	/// IsGameCenterReady also requires the service to report that it is signed in.
	/// </summary>
	private bool m_bPlayerAuthentificated = false;
	
	/// <summary>
	/// Filled on authentication. While it is null, the identifier and alias are empty strings.
	/// </summary>
	private GPGPlayerInfo m_PlayerInfo = null;

	/// <summary>
	/// Stored in PlayerPrefs as 1 or 0, so it survives restarts. While it is true, silent sign-in
	/// is not attempted.
	/// </summary>
	private bool CancelPressed
	{
		get
		{
			return UnityEngine.PlayerPrefs.GetInt("CancelPressed", 0) == 1;
		}
		set
		{
			UnityEngine.PlayerPrefs.SetInt("CancelPressed", value ? 1 : 0);
		}
	}

	/**********************************************************************/
	protected override void Awake()
	{
		base.Awake();
		// Only the singleton subscribes, and OnDestroy unsubscribes under the same check, so
		// handlers are attached once and released with that instance.
		if (this == IDGameCenterWrapper.singleton)
		{
			// Auth
			GPGManager.authenticationSucceededEvent += EvPlayerAuthenticated;
			GPGManager.authenticationFailedEvent += EvPlayerAuthenticatedFailed;
			GPGManager.userSignedOutEvent += EvLogOutSuccess;
			
			// Get all friends
			GPGManager.loadScoresSucceededEvent += EvFinishedRetrievedAppFriends;
			
			// Score report
			GPGManager.submitScoreSucceededEvent += EvReportScoreFinished;
			GPGManager.submitScoreFailedEvent += EvReportScoreFailed;
			
			// Achievements
			GPGManager.unlockAchievementSucceededEvent += EvAwardAchievementSucceeded;
		}
	}
	
	/**********************************************************************/
	protected override void OnDestroy()
	{
		if (this == IDGameCenterWrapper.singleton)
		{
			// Auth
			GPGManager.authenticationSucceededEvent -= EvPlayerAuthenticated;
			GPGManager.authenticationFailedEvent -= EvPlayerAuthenticatedFailed;
			GPGManager.userSignedOutEvent -= EvLogOutSuccess;
			
			// Get all friends
			GPGManager.loadScoresSucceededEvent -= EvFinishedRetrievedAppFriends;
			
			// Score report
			GPGManager.submitScoreSucceededEvent -= EvReportScoreFinished;
			GPGManager.submitScoreFailedEvent -= EvReportScoreFailed;
			
			// Achievements
			GPGManager.unlockAchievementSucceededEvent -= EvAwardAchievementSucceeded;
		}
		base.OnDestroy();	
	}
	
	/**********************************************************************/
	private void Start()
	{
		//Silent login
		if (PlayerPrefs.GetInt("Points", 0) >= 5 && !CancelPressed && SystemManager.IsInternetConnection)
		{
			// Silent sign-in is tried only when the stored Points value is at least 5, the cancel
			// flag is clear and a network is reachable. A Points value of 4 skips it.
			PlayGameServices.attemptSilentAuthentication();
		}
	}
	
	/**********************************************************************/
	protected override void OnApplicationPause(bool bPause)
	{
		// The base class saves the caches on pause; the resume branch repeats the silent sign-in
		// check from Start.
		base.OnApplicationPause(bPause);
		
		if (!bPause)
		{
			// Silent login
			if (PlayerPrefs.GetInt("Points", 0) >= 5 && !CancelPressed && SystemManager.IsInternetConnection)
			{
				PlayGameServices.attemptSilentAuthentication();
			}
		}
	}
	
	/**********************************************************************/
	public override bool IsGameCenterReady()
	{
		// The callback flag and the service state must both agree, so a flag left set after the
		// service drops the session still reads as not ready.
		return (m_bPlayerAuthentificated && PlayGameServices.isSignedIn());
	}
	
	/**********************************************************************/
	public override void LoginToGameCenter()
	{
		// Authentication starts only when the service is not signed in. When it already is,
		// nothing new is requested, and a stored pending action waits for another success
		// callback.
		if (!PlayGameServices.isSignedIn())
		{
			PlayGameServices.authenticate();
		}
	}
	
	/* Get current leaderboard from game center to see user position */
	/**********************************************************************/
	public override void ShowLeaderboard()
	{
		if (IsGameCenterReady())
		{
			// Cached scores are submitted before the native leaderboard UI opens.
			SubmitSavedScore();
			PlayGameServices.showLeaderboards();
		}
		else
		{
			// Not ready: this method is stored for replay after authentication, and sign-in
			// starts.
			m_LoginCallback = ShowLeaderboard;
			LoginToGameCenter();
		}
	}
	
	/**********************************************************************/
	public override void ShowLeaderboard(string strLeaderboardID)
	{
		if (IsGameCenterReady())
		{
			SubmitSavedScore();
			PlayGameServices.showLeaderboard(strLeaderboardID);
		}
		else
		{
			m_LoginCallback_string = ShowLeaderboard;
			m_strLoginCallback_val = strLeaderboardID;
			LoginToGameCenter();
		}
	}
	
	/**********************************************************************/
	public override void ShowAchievements()
	{
		if (IsGameCenterReady())
		{
			SubmitSavedAchievements();
			PlayGameServices.showAchievements();
		}
		else
		{
			m_LoginCallback = ShowAchievements;	
			LoginToGameCenter();
		}
	}
	
	/**********************************************************************/
	public override void ShowGCPanel()
	{
		// The general panel opens the achievements screen, with the same sign-in-first behavior.
		ShowAchievements();
	}
	
	/**********************************************************************/
	public override string GetPlayerIdentifier()
	{		
		// Empty until authentication has filled m_PlayerInfo.
		if (m_PlayerInfo != null)
		{
			return m_PlayerInfo.playerId;
		}
		return string.Empty ;
	}
	
	/**********************************************************************/
	public override string GetPlayerAlias()
	{
		if (m_PlayerInfo != null)
		{
			return m_PlayerInfo.name;
		}
		
		return string.Empty;
	}
	
	/**********************************************************************/
	public override Texture2D GetPlayerPhoto(string strPlayedID)
	{
		Texture2D texRetValue = null;
		return texRetValue;
	}
	
	/**********************************************************************/
	public override void ReportScore(long lScore, string strLeaderboardName, bool bReportOnFacebook)
	{
		// The score is cached first, so if the service is not ready or the submission fails, the
		// best score stays for SubmitSavedScore. A successful submission removes it through
		// EvReportScoreFinished.
		CacheScore(lScore, strLeaderboardName);
		
		if (IsGameCenterReady())
		{
			PlayGameServices.submitScore(strLeaderboardName, lScore, string.Empty);
		}
	}
	
	/**********************************************************************/
	public override void ReportAchievement(string strAchievementID)
	{
		ReportAchievement(strAchievementID, 100.0f);
	}
	
	/**********************************************************************/
	public override void ReportAchievement(string strAchievementID, float fPercent)
	{
		if (!m_vCompletedAchievements.ContainsKey(strAchievementID))
		{
			if (fPercent >= 100.0f)
			{
				m_vCompletedAchievements.Add(strAchievementID, fPercent);
			}
			
			// Chash achievement before you submit it!!
			CacheAchievements(strAchievementID, fPercent);
			
			// Only completion unlocks on the service. Partial percentages stay in the cache, and
			// SubmitSavedAchievements skips them as well.
			if (IsGameCenterReady() && fPercent >= 100.0f)
			{
				PlayGameServices.unlockAchievement(strAchievementID, true);
			}
		}
	}
	
	/**********************************************************************/
	public override void RetrieveAppFriends(string strLeadernboardID, int nStartIndex, int nRange)
	{
		if (IsGameCenterReady())
		{
            // Results arrive through loadScoresSucceededEvent in EvFinishedRetrievedAppFriends.
            // When the service is not ready, nothing is requested and no event fires.
            PlayGameServices.loadScoresForLeaderboard(strLeadernboardID, GPGLeaderboardTimeScope.AllTime, true, true);
		}
	}
	
	/**********************************************************************/
	private void EvFinishedRetrievedAppFriends(List<GPGScore> list)
	{
		if (list.Count > 0)
		{
			// All scores in one callback are filed under the leaderboard ID of the first score.
			string strLeaderboardID = list[0].leaderboardId;
			if (!m_vAppGCFriends.ContainsKey(strLeaderboardID))
			{
				m_vAppGCFriends.Add(strLeaderboardID, new Dictionary<string, GCFriend>());
			}
			// Create players
			for (int i = 0; i < list.Count; ++i)
			{
				// Existing entries are re-initialized in place rather than replaced, so references
				// held by listeners and any loaded avatar texture survive a reload. Players
				// missing from the new list are not removed.
				if(!m_vAppGCFriends[strLeaderboardID].ContainsKey(list[i].playerId))
				{
					m_vAppGCFriends[strLeaderboardID].Add(list[i].playerId, new GCFriend( list[i] ));
				}
				else
				{
					m_vAppGCFriends[strLeaderboardID][list[i].playerId].Init(list[i]);
				}
			}
			// Listeners receive the stored dictionary itself, so later loads change what they
			// hold.
			FireEventFinishedRetrieveAppFriends(strLeaderboardID, m_vAppGCFriends[strLeaderboardID]);
		}
		else
		{
			// An empty result raises the no-friends event instead of the finished event.
			FireEventNoAppFriendsRetrieved();
		}
	}
	
	/**********************************************************************/
	protected void EvPlayerAuthenticated(string strPlayedID)
	{
		// Authentificate
		m_bPlayerAuthentificated = true;
		
		// Player info is fetched before the replay, so pending actions and listeners can read the
		// identifier and alias.
		m_PlayerInfo = PlayGameServices.getLocalPlayerInfo();
		
		// A successful sign-in clears the cancel flag, so silent sign-in resumes on later starts.
		CancelPressed = false;
		
		EvPlayerAuthenticated();
	}
	
	/**********************************************************************/
	protected override void EvPlayerAuthenticatedFailed(string strError)
	{
		m_bPlayerAuthentificated = false;
		
		// Once set, the flag stays set through further failures. It is set when the error text
		// contains "Canceled".
		if (!CancelPressed)
			CancelPressed = strError.Contains("Canceled");
		
		base.EvPlayerAuthenticatedFailed(strError);
	}
	
	/**********************************************************************/
	public override void SignOut()
	{
		if (PlayGameServices.isSignedIn())
		{
			// Setting the cancel flag before signing out stops silent sign-in from reconnecting on
			// the next start or resume.
			CancelPressed = true;
			
			PlayGameServices.signOut();
			
			// Logout handling runs directly after signOut. The userSignedOutEvent subscription
			// leads to the same handler, so it runs again if that event also fires.
			EvLogOutSuccess();
		}
	}

	/**********************************************************************/
	private void EvLogOutSuccess()
	{
		// Clears the ready flag and the plain friends list; the per-leaderboard friend lists are
		// kept. It then clears the silent-login preference and notifies listeners.
		m_bPlayerAuthentificated = false;
		
		// remove frineds 
		m_vFriends.Clear();
		
		FireEventLogOutCompleted();
	}
	
	/**********************************************************************/
	private void EvReportScoreFinished(string strCathegory, Dictionary<string, object> vExtraData)
	{
		print ("Report Score Finished -> " + strCathegory);
		
		// A successful submission drops the cached entry for that leaderboard, so SubmitSavedScore
		// stops resending it. Failures leave the entry cached.
		if (m_vCashedLeaderboards.ContainsKey(strCathegory))
		{
			m_vCashedLeaderboards.Remove(strCathegory);
		}
	}

	/**********************************************************************/
	private void EvReportScoreFailed(string strLeaderboardID, string strError)
	{
		print ("Report Score Failed -> " + strError + " to " + strLeaderboardID);
	}
	
	/**********************************************************************/
	private void EvAwardAchievementSucceeded(string strAchievementID, bool bNewlyUnlocked)
	{
		// A confirmed unlock removes the achievement from the pending cache; it stays in the
		// completed set.
		if (m_vCashedAchievements.ContainsKey(strAchievementID))
		{
			m_vCashedAchievements.Remove(strAchievementID);
		}
	}	
	
	/**********************************************************************/
	public override void SubmitSavedAchievements()
	{
		if (IsGameCenterReady())
		{
			// cashed Achievement
			Dictionary<string, float>.Enumerator iterator = m_vCashedAchievements.GetEnumerator();
			
			while (iterator.MoveNext())
			{
				// Only cached entries at 100 or more are unlocked; partial ones stay cached.
				if (iterator.Current.Value >= 100.0f)
				{
					PlayGameServices.unlockAchievement(iterator.Current.Key, true);
				}
			}
		}
	}
	
	/**********************************************************************/
	public override void SubmitCompletedAchievements()
	{
		if (IsGameCenterReady())
		{
			Dictionary<string, float>.Enumerator iterator = m_vCompletedAchievements.GetEnumerator();
			
			while (iterator.MoveNext())
			{
				// Resends every completed achievement, whether or not it is still cached.
				PlayGameServices.unlockAchievement(iterator.Current.Key, true);
			}
		}
	}

	/**********************************************************************/
	public override void SubmitSavedScore()
	{
		if (IsGameCenterReady())
		{
			Dictionary<string, long>.Enumerator iterator = m_vCashedLeaderboards.GetEnumerator();
			
			while (iterator.MoveNext())
			{	
				// Each cached score is resent, and each one is removed as its success callback
				// arrives.
				PlayGameServices.submitScore(iterator.Current.Key, iterator.Current.Value, string.Empty);
			}
		}
	}
	
	/**********************************************************************/
	private static string AvatarUrlToPath(string url)
	{
		string strRetValue = string.Empty;
		
		return strRetValue;
	}
}
