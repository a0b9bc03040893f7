// Stand-in for the Google Play Games plug-in: a social platform with a local user that signs in
// and out and records scores and achievement progress; its "screens" log what was recorded.
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
        InternalError = -2,
        Success = 1
    }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : LocalPlatform
    {
        static PlayGamesPlatform instance;

        static PlayGamesPlatform()
        {
            EngineHost.Resetting += () =>
            {
                instance = null;
                DebugLogEnabled = false;
            };
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        /// <summary>Makes this platform the one behind Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void SignOut()
        {
            ((LocalUser)localUser).SignOut();
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards: " + string.Join(", ", Scores.Select(s => s.board + " " + s.score)));
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Achievements: " + string.Join(", ", Progress.Select(p => p.achievement + " " + p.progress)));
        }
    }
}
