// Plain stand-in for the sign-in and leaderboard service's plug-in (GooglePlayGames): the local
// user always signs in, and each leaderboard keeps its best reported score for this run.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
        readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static void Activate() => Social.Active = instance;

        public ILocalUser localUser => this;

        public void Authenticate(Action<bool> callback) => callback(true);

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            best[board] = Math.Max(score, best.GetValueOrDefault(board));
            callback(true);
        }

        public void ShowLeaderboardUI(string board) => Debug.Log("Leaderboard " + board + ": best " + best.GetValueOrDefault(board));

        /// <summary>For a test's own call only: a fresh start, with no score reported yet.</summary>
        public static void ClearScores() => instance.best.Clear();
    }
}
