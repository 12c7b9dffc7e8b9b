// Stand-in for the reward-ad service (UnityEngine.Advertisements): after Initialize an ad is ready
// and plays to the end; a test may make the next ones skipped, failed or not ready.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;

        /// <summary>How the next ads end (a test may change it).</summary>
        public static ShowResult NextResult { get; set; } = ShowResult.Finished;

        /// <summary>Whether an ad can be had once initialized (a test may change it).</summary>
        public static bool Available { get; set; } = true;

        public static void Initialize(string gameId) { initialized = true; }

        public static bool IsReady(string placementId) { return initialized && Available; }

        /// <summary>Plays the ad and reports how it ended; an ad that is not ready fails.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = IsReady(placementId) ? NextResult : ShowResult.Failed;
            Engine.Log("reward ad: " + placementId + " " + result);
            options?.resultCallback?.Invoke(result);
        }
    }
}
