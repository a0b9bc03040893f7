// Stand-in for UnityEngine's Social API: Social forwards to the active platform; the default
// local platform signs a local user in and out and records and logs scores and progress.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("Social: local user signed in");
            if (callback != null)
                callback(true);
        }

        public void SignOut()
        {
            authenticated = false;
            Debug.Log("Social: local user signed out");
        }
    }

    /// <summary>Records every score and progress report it is sent.</summary>
    public class LocalPlatform : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();
        public readonly List<(string board, long score)> Scores = new List<(string board, long score)>();
        public readonly List<(string achievement, double progress)> Progress = new List<(string achievement, double progress)>();

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores.Add((board, score));
            Debug.Log("Social: score " + score + " to " + board);
            if (callback != null)
                callback(user.authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Progress.Add((achievementID, progress));
            Debug.Log("Social: progress " + progress + " on " + achievementID);
            if (callback != null)
                callback(user.authenticated);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        static Social()
        {
            EngineHost.Resetting += () => active = null;
        }

        /// <summary>The platform behind the calls below; a fresh LocalPlatform until one is set.</summary>
        public static ISocialPlatform Active
        {
            // This is always a LocalPlatform, whatever Application.platform says, whereas Unity
            // uses Game Center on iOS by default.
            get { return active ?? (active = new LocalPlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }
    }
}
