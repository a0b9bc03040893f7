// Stand-in for Unity Ads in test mode: always supported, ready once initialised, and Show ends
// at once with Finished and records the placement.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;

        /// <summary>Placements shown, in order (null = the default placement).</summary>
        public static readonly List<string> Shown = new List<string>();

        static Advertisement()
        {
            EngineHost.Resetting += () =>
            {
                initialized = false;
                Shown.Clear();
            };
        }

        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isShowing
        {
            get { return false; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
            Debug.Log("Advertisement.Initialize(" + gameId + ", testMode " + testMode + ")");
        }

        /// <summary>
        /// Ignores placementId; Unity Ads answers per placement.
        /// </summary>
        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        /// <summary>
        /// Calls back Finished at once; Unity Ads calls back after the ad closes, and may report
        /// Skipped or Failed.
        /// </summary>
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ShowResult.Finished;
            Shown.Add(placementId);
            Debug.Log("Advertisement.Show(" + (placementId ?? "default") + "): " + result);
            if (options != null && options.resultCallback != null)
                options.resultCallback(result);
        }
    }
}
