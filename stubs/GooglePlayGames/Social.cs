// Stand-in for the sign-in and leaderboard service (UnityEngine.Social and the GooglePlayGames
// platform): signs in at once, keeps what is reported and logs which board would open.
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
        /// <summary>What was reported, in order: (board or achievement, value).</summary>
        public readonly List<(string id, double value)> Reported = new List<(string, double)>();
        bool signedIn;

        public static void Activate() { UnityEngine.Social.Active = new PlayGamesPlatform(); }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return signedIn; } }

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            UnityEngine.Engine.Log("sign-in");
            callback(true);
        }

        public void SignOut()
        {
            signedIn = false;
            UnityEngine.Engine.Log("sign-out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Reported.Add((board, score));
            UnityEngine.Engine.Log("report score " + score + " to " + board);
            callback?.Invoke(signedIn);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Reported.Add((achievementID, progress));
            UnityEngine.Engine.Log("report progress " + progress + " to " + achievementID);
            callback?.Invoke(signedIn);
        }

        public void ShowLeaderboardUI() { UnityEngine.Engine.Log("leaderboard: all"); }

        public void ShowLeaderboardUI(string board) { UnityEngine.Engine.Log("leaderboard: " + board); }

        public void ShowAchievementsUI() { UnityEngine.Engine.Log("achievements"); }
    }
}
