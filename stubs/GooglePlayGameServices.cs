// Stand-in for the Google Play game services plug-in (PlayGameServices and its manager's events).
// This is a stand-in: a local player ("Player", id "local-player") signs in; achievements and scores
// are recorded in memory and answered; saved games (snapshots) and cloud keys are kept in a JSON
// file (PlayGameServices.CloudFile, by default cloud.json in the data folder), so a later run loads
// them. Answers come on a later frame, as on a device; what the device would show is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public enum GPGLeaderboardTimeScope
{
    AllTime
}

public enum GPGSnapshotConflictPolicy
{
    MostRecentlyModified
}

public class GPGPlayerInfo
{
    public string name;
    public string playerId;
}

public class GPGScore
{
    public string leaderboardId;
    public string playerId;
    public string displayName;
    public string avatarUrl;
    public long rank;
    public long value;
}

public class GPGSnapshot
{
    public bool hasDataAvailable;
    public byte[] snapshotData;
}

/// <summary>
/// The game services events the game listens to.
/// </summary>
public static class GPGManager
{
    public static event Action<string> authenticationSucceededEvent;
    public static event Action<string> authenticationFailedEvent;
    public static event Action userSignedOutEvent;
    public static event Action<List<GPGScore>> loadScoresSucceededEvent;
    public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
    public static event Action<string, string> submitScoreFailedEvent;
    public static event Action<string, bool> unlockAchievementSucceededEvent;
    public static event Action saveSnapshotSucceededEvent;
    public static event Action<string> saveSnapshotFailedEvent;
    public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
    public static event Action<string> loadSnapshotFailedEvent;
    public static event Action<int, string> updateCloudDataForKeySucceededEvent;
    public static event Action<string> updateCloudDataForKeyFailedEvent;
    public static event Action<int, string> loadCloudDataForKeySucceededEvent;
    public static event Action<string> loadCloudDataForKeyFailedEvent;

    internal static void RaiseAuthenticationSucceeded(string playerId)
    {
        authenticationSucceededEvent?.Invoke(playerId);
    }

    internal static void RaiseUserSignedOut()
    {
        userSignedOutEvent?.Invoke();
    }

    internal static void RaiseLoadScoresSucceeded(List<GPGScore> scores)
    {
        loadScoresSucceededEvent?.Invoke(scores);
    }

    internal static void RaiseSubmitScoreSucceeded(string leaderboardId, Dictionary<string, object> result)
    {
        submitScoreSucceededEvent?.Invoke(leaderboardId, result);
    }

    internal static void RaiseSubmitScoreFailed(string leaderboardId, string error)
    {
        submitScoreFailedEvent?.Invoke(leaderboardId, error);
    }

    internal static void RaiseUnlockAchievementSucceeded(string achievementId, bool newlyUnlocked)
    {
        unlockAchievementSucceededEvent?.Invoke(achievementId, newlyUnlocked);
    }

    internal static void RaiseSaveSnapshotSucceeded()
    {
        saveSnapshotSucceededEvent?.Invoke();
    }

    internal static void RaiseSaveSnapshotFailed(string error)
    {
        saveSnapshotFailedEvent?.Invoke(error);
    }

    internal static void RaiseLoadSnapshotSucceeded(GPGSnapshot snapshot)
    {
        loadSnapshotSucceededEvent?.Invoke(snapshot);
    }

    internal static void RaiseLoadSnapshotFailed(string error)
    {
        loadSnapshotFailedEvent?.Invoke(error);
    }

    internal static void RaiseUpdateCloudDataForKeySucceeded(int key, string data)
    {
        updateCloudDataForKeySucceededEvent?.Invoke(key, data);
    }

    internal static void RaiseUpdateCloudDataForKeyFailed(string error)
    {
        updateCloudDataForKeyFailedEvent?.Invoke(error);
    }

    internal static void RaiseLoadCloudDataForKeySucceeded(int key, string data)
    {
        loadCloudDataForKeySucceededEvent?.Invoke(key, data);
    }

    internal static void RaiseLoadCloudDataForKeyFailed(string error)
    {
        loadCloudDataForKeyFailedEvent?.Invoke(error);
    }
}

/// <summary>
/// The game services calls the game makes.
/// </summary>
public static class PlayGameServices
{
    const string PlayerName = "Player";
    const string PlayerId = "local-player";
    const string NotSignedIn = "Not signed in";

    static bool signedIn;
    static readonly HashSet<string> unlockedAchievements = new HashSet<string>();
    // The local player's best score on each leaderboard.
    static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
    static string cloudFile;

    /// <summary>
    /// The file that keeps snapshots and cloud keys. Defaults to cloud.json in Engine.DataPath;
    /// setting it lets two data folders share one cloud (null goes back to the default).
    /// </summary>
    public static string CloudFile
    {
        get { return cloudFile ?? Path.Combine(Engine.DataPath, "cloud.json"); }
        set { cloudFile = value; }
    }

    // A new launch (Engine.Reset) starts signed out, as a new process does; what the player's
    // account holds (achievements, scores, the cloud file) stays.
    internal static void Reset()
    {
        signedIn = false;
    }

    public static void authenticate()
    {
        SignIn();
    }

    public static void attemptSilentAuthentication()
    {
        SignIn();
    }

    public static void signOut()
    {
        signedIn = false;
        Engine.RunNextFrame(GPGManager.RaiseUserSignedOut);
    }

    public static bool isSignedIn()
    {
        return signedIn;
    }

    public static GPGPlayerInfo getLocalPlayerInfo()
    {
        if (!signedIn)
        {
            return null;
        }
        GPGPlayerInfo info = new GPGPlayerInfo();
        info.name = PlayerName;
        info.playerId = PlayerId;
        return info;
    }

    public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
    {
        if (!signedIn)
        {
            return;
        }
        if (unlockedAchievements.Add(achievementId) && showsCompletionNotification)
        {
            Engine.Print("Play Games: achievement unlocked " + achievementId);
        }
        Engine.RunNextFrame(() => GPGManager.RaiseUnlockAchievementSucceeded(achievementId, true));
    }

    /// <summary>
    /// The scoreTag is dropped here, while Play Games stores it with the score. Only the local best
    /// is kept, so a lower score still succeeds but leaves the best as it was.
    /// </summary>
    public static void submitScore(string leaderboardId, long score, string scoreTag)
    {
        if (!signedIn)
        {
            Engine.RunNextFrame(() => GPGManager.RaiseSubmitScoreFailed(leaderboardId, NotSignedIn));
            return;
        }
        long best;
        bool newBest = !bestScores.TryGetValue(leaderboardId, out best) || score > best;
        if (newBest)
        {
            bestScores[leaderboardId] = score;
        }
        Dictionary<string, object> result = new Dictionary<string, object>();
        result["leaderboardId"] = leaderboardId;
        result["score"] = score;
        result["newBest"] = newBest;
        Engine.RunNextFrame(() => GPGManager.RaiseSubmitScoreSucceeded(leaderboardId, result));
    }

    /// <summary>
    /// The time scope, social and window arguments are ignored here. The answer holds at most the
    /// local player's own best, ranked 1, while Play Games returns the scores of other players as
    /// well. Nothing is raised when signed out.
    /// </summary>
    public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
    {
        if (!signedIn)
        {
            return;
        }
        List<GPGScore> scores = new List<GPGScore>();
        long best;
        if (bestScores.TryGetValue(leaderboardId, out best))
        {
            GPGScore entry = new GPGScore();
            entry.leaderboardId = leaderboardId;
            entry.playerId = PlayerId;
            entry.displayName = PlayerName;
            entry.avatarUrl = string.Empty;
            entry.rank = 1;
            entry.value = best;
            scores.Add(entry);
        }
        Engine.RunNextFrame(() => GPGManager.RaiseLoadScoresSucceeded(scores));
    }

    /// <summary>
    /// This only prints a line, while Play Games opens its own achievements screen.
    /// </summary>
    public static void showAchievements()
    {
        Engine.Print("Play Games: achievements shown (" + unlockedAchievements.Count + " unlocked)");
    }

    public static void showLeaderboard(string leaderboardId)
    {
        Engine.Print("Play Games: leaderboard " + leaderboardId + " shown");
    }

    public static void showLeaderboards()
    {
        Engine.Print("Play Games: leaderboards shown");
    }

    /// <summary>
    /// The conflict policy is ignored here, since one file holds one copy and no conflict can
    /// arise. Play Games resolves conflicting versions by this policy.
    /// </summary>
    public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
    {
        if (!signedIn)
        {
            Engine.RunNextFrame(() => GPGManager.RaiseSaveSnapshotFailed(NotSignedIn));
            return;
        }
        byte[] copy = data == null ? new byte[0] : (byte[])data.Clone();
        Engine.RunNextFrame(() =>
        {
            string error = null;
            try
            {
                CloudStore store = ReadStore();
                if (!createIfMissing && !store.snapshots.ContainsKey(snapshotName))
                {
                    error = "No snapshot named " + snapshotName;
                }
                else
                {
                    CloudSnapshot snapshot = new CloudSnapshot();
                    snapshot.description = description;
                    snapshot.data = copy;
                    store.snapshots[snapshotName] = snapshot;
                    WriteStore(store);
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            if (error == null)
            {
                GPGManager.RaiseSaveSnapshotSucceeded();
            }
            else
            {
                GPGManager.RaiseSaveSnapshotFailed(error);
            }
        });
    }

    public static void loadSnapshot(string snapshotName)
    {
        if (!signedIn)
        {
            Engine.RunNextFrame(() => GPGManager.RaiseLoadSnapshotFailed(NotSignedIn));
            return;
        }
        Engine.RunNextFrame(() =>
        {
            GPGSnapshot result = null;
            string error = null;
            try
            {
                CloudStore store = ReadStore();
                CloudSnapshot snapshot;
                result = new GPGSnapshot();
                if (store.snapshots.TryGetValue(snapshotName, out snapshot) && snapshot.data != null)
                {
                    result.hasDataAvailable = true;
                    result.snapshotData = snapshot.data;
                }
                else
                {
                    result.hasDataAvailable = false;
                    result.snapshotData = new byte[0];
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            if (error == null)
            {
                GPGManager.RaiseLoadSnapshotSucceeded(result);
            }
            else
            {
                GPGManager.RaiseLoadSnapshotFailed(error);
            }
        });
    }

    public static void setStateData(string data, int key)
    {
        if (!signedIn)
        {
            Engine.RunNextFrame(() => GPGManager.RaiseUpdateCloudDataForKeyFailed(NotSignedIn));
            return;
        }
        Engine.RunNextFrame(() =>
        {
            string error = null;
            try
            {
                CloudStore store = ReadStore();
                store.keys[key.ToString()] = data;
                WriteStore(store);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            if (error == null)
            {
                GPGManager.RaiseUpdateCloudDataForKeySucceeded(key, data);
            }
            else
            {
                GPGManager.RaiseUpdateCloudDataForKeyFailed(error);
            }
        });
    }

    /// <summary>
    /// The conflict-resolution flag is ignored here. A key never written answers with a failure
    /// event rather than empty data.
    /// </summary>
    public static void loadCloudDataForKey(int key, bool useRemoteDataForConflictResolution)
    {
        if (!signedIn)
        {
            Engine.RunNextFrame(() => GPGManager.RaiseLoadCloudDataForKeyFailed(NotSignedIn));
            return;
        }
        Engine.RunNextFrame(() =>
        {
            string data = null;
            string error = null;
            try
            {
                CloudStore store = ReadStore();
                if (!store.keys.TryGetValue(key.ToString(), out data))
                {
                    error = "No data for key " + key;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            if (error == null)
            {
                GPGManager.RaiseLoadCloudDataForKeySucceeded(key, data);
            }
            else
            {
                GPGManager.RaiseLoadCloudDataForKeyFailed(error);
            }
        });
    }

    /// <summary>
    /// Sign-in always succeeds here on the next frame, and authenticationFailedEvent is never
    /// raised. On a device, sign-in can fail, for example when there is no network or the player
    /// cancels, and silent sign-in fails when the player has not signed in before.
    /// </summary>
    static void SignIn()
    {
        Engine.RunNextFrame(() =>
        {
            signedIn = true;
            GPGManager.RaiseAuthenticationSucceeded(PlayerId);
        });
    }

    // The cloud file is read on every call, so two data folders sharing one file see each
    // other's saves.
    static CloudStore ReadStore()
    {
        string path = CloudFile;
        if (!File.Exists(path))
        {
            return new CloudStore();
        }
        CloudStore store = JsonSerializer.Deserialize<CloudStore>(File.ReadAllText(path)) ?? new CloudStore();
        if (store.snapshots == null)
        {
            store.snapshots = new Dictionary<string, CloudSnapshot>();
        }
        if (store.keys == null)
        {
            store.keys = new Dictionary<string, string>();
        }
        return store;
    }

    static void WriteStore(CloudStore store)
    {
        string path = CloudFile;
        string folder = Path.GetDirectoryName(Path.GetFullPath(path));
        Directory.CreateDirectory(folder);
        JsonSerializerOptions options = new JsonSerializerOptions();
        options.WriteIndented = true;
        string temp = path + ".tmp";
        File.WriteAllText(temp, JsonSerializer.Serialize(store, options));
        File.Move(temp, path, true);
    }

    sealed class CloudStore
    {
        public Dictionary<string, CloudSnapshot> snapshots { get; set; } = new Dictionary<string, CloudSnapshot>();
        public Dictionary<string, string> keys { get; set; } = new Dictionary<string, string>();
    }

    sealed class CloudSnapshot
    {
        public string description { get; set; }
        public byte[] data { get; set; }
    }
}
