// Stand-in for the engine's social API: a local user that signs in here; achievements and scores kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        void ReportProgress(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; set; }
        public void Authenticate(Action<bool> callback) => Authenticate((ok, _) => callback?.Invoke(ok));
        public void Authenticate(Action<bool, string> callback) { authenticated = true; callback?.Invoke(true, null); }
    }

    public class Achievement : IAchievement
    {
        private readonly ISocialPlatform platform;
        public Achievement(ISocialPlatform platform, string id, double percent) { this.platform = platform; this.id = id; percentCompleted = percent; }
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed => percentCompleted >= 100.0;
        public void ReportProgress(Action<bool> callback) => platform.ReportProgress(id, percentCompleted, callback);
    }

    // The default platform; a plug-in platform may derive from it.
    public class Local : ISocialPlatform
    {
        public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public virtual ILocalUser localUser { get; } = new LocalUser();

        public virtual void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // Progress is recorded, and the callback runs, before the user has signed in, whereas
            // Unity's local platform refuses such calls with a logged error until the user
            // authenticates.
            Achievements[achievementID] = Math.Max(progress, Achievements.GetValueOrDefault(achievementID));
            callback?.Invoke(localUser.authenticated);
        }

        public virtual void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores[board] = Math.Max(score, Scores.GetValueOrDefault(board));
            callback?.Invoke(localUser.authenticated);
        }

        public virtual void LoadAchievements(Action<IAchievement[]> callback)
            => callback?.Invoke(Achievements.Select(a => (IAchievement)new Achievement(this, a.Key, a.Value)).ToArray());

        public virtual void ShowAchievementsUI()
        {
            Debug.Log("Achievements:" + string.Concat(Achievements.Select(a => "\n  " + a.Key + " " + a.Value + "%")));
        }

        public virtual void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards:" + string.Concat(Scores.Select(s => "\n  " + s.Key + " " + s.Value)));
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
        static Social() => Engine.Resetting += () => Active = new Local();
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
