// Stand-in for the Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi) and for the part
// of Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) that it serves: every
// Social call goes to PlayGamesPlatform.Instance. The local user authenticates on this machine;
// scores, achievement progress and increments are kept in memory and their callbacks get true;
// the show-UI calls show nothing.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser => PlayGamesPlatform.Instance.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            PlayGamesPlatform.Instance.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            PlayGamesPlatform.Instance.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI() { PlayGamesPlatform.Instance.ShowAchievementsUI(); }

        public static void ShowLeaderboardUI() { PlayGamesPlatform.Instance.ShowLeaderboardUI(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        PlayGamesClientConfiguration() { }

        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName => Environment.UserName;

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }

        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static bool DebugLogEnabled { get; set; }

        // A leaderboard keeps the best score, an achievement its highest progress (percent), an
        // incremental achievement the sum of its steps.
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        readonly Dictionary<string, int> steps = new Dictionary<string, int>();

        PlayGamesPlatform() { }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

        // Social already goes to this platform.
        public static void Activate() { }

        public ILocalUser localUser { get; } = new LocalUser();

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            scores.TryGetValue(board, out long best);
            scores[board] = Math.Max(best, score);
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            this.progress.TryGetValue(achievementID, out double highest);
            this.progress[achievementID] = Math.Max(highest, progress);
            callback?.Invoke(true);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            this.steps.TryGetValue(achievementID, out int sum);
            this.steps[achievementID] = sum + steps;
            callback?.Invoke(true);
        }

        public void ShowAchievementsUI() { }

        public void ShowLeaderboardUI() { }

        // Not Play Games members: what was reported, for a test to read (0 when nothing was).
        public long ReportedScore(string board) { scores.TryGetValue(board, out long v); return v; }
        public double ReportedProgress(string achievementID) { progress.TryGetValue(achievementID, out double v); return v; }
        public int ReportedSteps(string achievementID) { steps.TryGetValue(achievementID, out int v); return v; }
        // Not a Play Games member: a new player account, with nothing reported yet.
        public void Forget() { scores.Clear(); progress.Clear(); steps.Clear(); }
    }
}
