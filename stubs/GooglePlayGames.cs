// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi), not the
// plug-in itself: the local user signs in, and each leaderboard's best score is kept in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; }
        public static bool DebugLogEnabled { get; set; }

        /// <summary>The best score reported to each leaderboard.</summary>
        public readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;

        public void Authenticate(Action<bool> callback) => callback(true);

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            best[board] = Math.Max(score, best.GetValueOrDefault(board));
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            foreach (var board in best)
            {
                Console.WriteLine("leaderboard " + board.Key + ": " + board.Value);
            }
        }
    }
}
