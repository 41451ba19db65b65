// Stand-in for the play-games sign-in plug-in: the engine's local social platform with increments and sign-out.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        private static PlayGamesPlatform instance;
        static PlayGamesPlatform() => Engine.Resetting += () => instance = null;
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform();
        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void ShowLeaderboardUI(string leaderboardId) => ShowLeaderboardUI();

        // Achievements here have no step totals: one step counts as one percent.
        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            Achievements[achievementId] = Math.Min(100.0, Achievements.GetValueOrDefault(achievementId) + steps);
            callback?.Invoke(localUser.authenticated);
        }

        public void SignOut()
        {
            if (localUser is LocalUser user) user.authenticated = false;
        }
    }
}
