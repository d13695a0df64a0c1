// Stand-in for the Play Games SDK: the local player signs in at once; scores and achievements
// are kept here and printed, and the two screens print what was reported. No game service.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        internal static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public readonly LocalUser localUser = new LocalUser();
        /// <summary>What was reported: leaderboard scores and achievement progress by id.</summary>
        public readonly Dictionary<string, double> reported = new Dictionary<string, double>();

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }
        public static PlayGamesPlatform Activate() { return Instance; }

        public void ReportScore(long score, string board, Action<bool> callback) { Report(board, score, callback); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Report(achievementID, progress, callback); }

        void Report(string id, double value, Action<bool> callback)
        {
            reported[id] = value;
            Console.WriteLine("[play games] " + id + " = " + value);
            callback(true);
        }

        public void ShowLeaderboardUI() { Show("leaderboard"); }
        public void ShowAchievementsUI() { Show("achievements"); }

        void Show(string screen)
        {
            Console.WriteLine("[play games] " + screen + " screen:");
            foreach (KeyValuePair<string, double> r in reported) Console.WriteLine("  " + r.Key + " = " + r.Value);
        }
    }

    public class LocalUser
    {
        public bool authenticated;
        public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
    }
}
