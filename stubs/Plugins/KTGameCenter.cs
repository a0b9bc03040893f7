// Stand-in for the KTGameCenter plug-in: records what it is sent and logs it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KTGameCenter
{
    static KTGameCenter shared;

    public readonly List<(string leaderboard, long score)> Scores = new List<(string leaderboard, long score)>();
    public readonly List<(string achievement, float progress)> Achievements = new List<(string achievement, float progress)>();

    static KTGameCenter()
    {
        EngineHost.Resetting += () => shared = null;
    }

    public static KTGameCenter SharedCenter()
    {
        return shared ?? (shared = new KTGameCenter());
    }

    /// <summary>
    /// Only logs a sign-in; unlike the plug-in, this stub does no Game Center authentication.
    /// </summary>
    public void Authenticate()
    {
        Debug.Log("KTGameCenter: signed in");
    }

    public void SubmitScore(long score, string leaderboardId)
    {
        Scores.Add((leaderboardId, score));
        Debug.Log("KTGameCenter: score " + score + " to " + leaderboardId);
    }

    public void SubmitAchievement(float progress, string achievementId, bool showBanner)
    {
        Achievements.Add((achievementId, progress));
        Debug.Log("KTGameCenter: achievement " + achievementId + " " + progress);
    }

    /// <summary>Logs the recorded scores of one leaderboard, or of all when null.</summary>
    public void ShowLeaderboard(string leaderboardId)
    {
        var shown = Scores.Where(s => leaderboardId == null || s.leaderboard == leaderboardId);
        Debug.Log("KTGameCenter leaderboard: " + string.Join(", ", shown.Select(s => s.leaderboard + " " + s.score)));
    }

    /// <summary>
    /// Logs the recorded achievements instead of opening the Game Center achievements view.
    /// </summary>
    public void ShowAchievements()
    {
        Debug.Log("KTGameCenter achievements: " + string.Join(", ", Achievements.Select(a => a.achievement + " " + a.progress)));
    }
}
