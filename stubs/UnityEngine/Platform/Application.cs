// Stand-in for UnityEngine's Application and RuntimePlatform: the data folder comes from the
// GAME_DATA_PATH environment variable, the platform is a host setting, and OpenURL/Quit are recorded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static RuntimePlatform HostPlatform = RuntimePlatform.LinuxPlayer;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitCalled;

        static Application()
        {
            EngineHost.Resetting += () =>
            {
                HostPlatform = RuntimePlatform.LinuxPlayer;
                OpenedUrls.Clear();
                QuitCalled = false;
            };
        }

        /// <summary>GAME_DATA_PATH, or "data" under the current directory; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), "data");
                path = Path.GetFullPath(path).TrimEnd('/', '\\');
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static RuntimePlatform platform
        {
            get { return HostPlatform; }
        }

        public static string version
        {
            // This is a fixed string, whereas Unity returns the version set in the project's
            // Player Settings.
            get { return "1.0.0"; }
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            QuitCalled = true;
            Debug.Log("Application.Quit");
        }
    }
}
