// Stand-in for Unity's Social API and UnityEngine.SocialPlatforms: a local platform that signs in at once and keeps scores and achievements in memory.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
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

    public class Local : ISocialPlatform
    {
        class User : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName => "Local User";
            public string id => "0";
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }

        readonly User user = new User();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public ILocalUser localUser => user;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok && (!scores.TryGetValue(board, out var best) || score > best)) scores[board] = score;
            callback?.Invoke(ok);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok && (!achievements.TryGetValue(achievementID, out var p) || progress > p)) achievements[achievementID] = progress;
            callback?.Invoke(ok);
        }

        /// <summary>
        /// Writes each board's best score to the engine log as text, where Unity's
        /// Social.ShowLeaderboardUI opens the platform's own leaderboard view.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            Engine.Write("[social] leaderboards" + (scores.Count == 0 ? ": none" : ""));
            foreach (var kv in scores) Engine.Write($"[social]   {kv.Key}: {kv.Value}");
        }

        public void ShowAchievementsUI()
        {
            Engine.Write("[social] achievements" + (achievements.Count == 0 ? ": none" : ""));
            foreach (var kv in achievements) Engine.Write($"[social]   {kv.Key}: {kv.Value:0.##}%");
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        static Social() { Engine.OnReset += () => active = null; }

        public static ISocialPlatform Active { get => active ??= new Local(); set => active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
