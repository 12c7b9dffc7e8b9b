// Stand-in for the sign-in and leaderboard service (UnityEngine.Social, UnityEngine.SocialPlatforms
// and the GooglePlayGames platform): signs in at once, keeps what a signed-in player reports and
// logs which board would open.
using System;
using System.Collections.Generic;
using GooglePlayGames;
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
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>The platform in use; the service's own platform once it is activated.</summary>
        public static ISocialPlatform Active { get; set; } = new PlayGamesPlatform();

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }

        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        /// <summary>What a signed-in player reported, in order: (board or achievement, value).</summary>
        public readonly List<(string id, double value)> Reported = new List<(string, double)>();
        bool signedIn;

        public static void Activate() { UnityEngine.Social.Active = new PlayGamesPlatform(); }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return signedIn; } }

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            UnityEngine.Engine.Log("sign-in");
            callback?.Invoke(true);
        }

        public void SignOut()
        {
            signedIn = false;
            UnityEngine.Engine.Log("sign-out");
        }

        /// <summary>As the service does: a report without a signed-in player fails and is not kept.</summary>
        void Report(string id, double value, string what, Action<bool> callback)
        {
            if (signedIn) Reported.Add((id, value));
            UnityEngine.Engine.Log(what + " " + value + " to " + id + (signedIn ? "" : ": not signed in"));
            callback?.Invoke(signedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback) { Report(board, score, "report score", callback); }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Report(achievementID, progress, "report progress", callback); }

        void Open(string what) { UnityEngine.Engine.Log(signedIn ? what : what + ": not signed in"); }

        public void ShowLeaderboardUI() { Open("leaderboard: all"); }

        public void ShowLeaderboardUI(string board) { Open("leaderboard: " + board); }

        public void ShowAchievementsUI() { Open("achievements"); }
    }
}
