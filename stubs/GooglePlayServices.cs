// Stand-in for the Google Play Games services plugin: a local player, achievements and best scores kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GooglePlayServicesListener
{
    public static Action onSignInSucceededEvent;
}

public static class GooglePlayServicesBinding
{
    public static readonly List<string> unlockedAchievements = new List<string>();
    public static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
    static string playerId = string.Empty;

    /// <summary>
    /// Succeeds at once under a fixed id, with none of the sign-in screen that Google Play Games
    /// shows.
    /// </summary>
    public static void signIn()
    {
        playerId = "LocalPlayer";
        GooglePlayServicesListener.onSignInSucceededEvent?.Invoke();
    }

    public static bool isSignedIn() { return playerId != string.Empty; }
    public static string getPlayerId() { return playerId; }
    public static void signOut() { playerId = string.Empty; }

    public static void unlockAchievement(string id)
    {
        if (!unlockedAchievements.Contains(id))
            unlockedAchievements.Add(id);
    }

    public static void submitScore(string leaderboardId, long score)
    {
        long best;
        if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
            bestScores[leaderboardId] = score;
    }

    /// <summary>
    /// Only logs; Google Play Games would open its achievements screen.
    /// </summary>
    public static void displayAllAchievements()
    {
        Debug.Log("Achievements: " + string.Join(", ", unlockedAchievements));
    }

    public static void displayAllLeaderborads()
    {
        Debug.Log("Leaderboards: " + string.Join(", ", bestScores));
    }
}
