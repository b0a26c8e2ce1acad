// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform): records reported
// scores and achievements in memory, answers success, and prints the leaderboard screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static readonly List<(string leaderboardId, long score)> Scores = new List<(string, long)>();
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();

        static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance
        {
            get { return instance ??= new PlayGamesPlatform(); }
        }

        /// <summary>
        /// The plugin's Activate also makes the platform Unity's Social.Active. This stub only
        /// returns Instance, so calls made through Social never reach it.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores.Add((board, score));
            Debug.Log("PlayGames: score " + score + " reported to " + board);
            if (callback != null)
                callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            double old;
            Achievements[achievementID] = Achievements.TryGetValue(achievementID, out old) ? Math.Max(old, progress) : progress;
            Debug.Log("PlayGames: achievement " + achievementID + " progress " + progress);
            if (callback != null)
                callback(true);
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("Leaderboard " + leaderboardId + ":");
            int rank = 1;
            foreach (var s in Scores.Where(s => s.leaderboardId == leaderboardId).OrderByDescending(s => s.score))
                Debug.Log("  " + rank++ + ". " + s.score);
        }
    }
}
