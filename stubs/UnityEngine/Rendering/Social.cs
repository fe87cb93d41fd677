// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms (the engine and the phone's sign-in
// service are not on this machine). The interfaces are Unity's, so that another platform (Google Play Games)
// can become Social.Active; the default platform, Local, signs in one local player, keeps the achievement
// progress reported to it and loads it back, keeps the scores reported, and prints what a UI would show.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
    public enum UserScope { Global, FriendsOnly }
    public enum TimeScope { Today, Week, AllTime }

    public struct Range
    {
        public int from;
        public int count;
        public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
        DateTime lastReportedDate { get; }
    }

    public interface IAchievementDescription
    {
        string id { get; set; }
        string title { get; }
        Texture2D image { get; }
        string achievedDescription { get; }
        string unachievedDescription { get; }
        bool hidden { get; }
        int points { get; }
    }

    public interface IScore
    {
        void ReportScore(Action<bool> callback);
        string leaderboardID { get; set; }
        long value { get; set; }
        DateTime date { get; }
        string formattedValue { get; }
        string userID { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        void SetUserFilter(string[] userIDs);
        void LoadScores(Action<bool> callback);
        bool loading { get; }
        string id { get; set; }
        UserScope userScope { get; set; }
        Range range { get; set; }
        TimeScope timeScope { get; set; }
        IScore localUserScore { get; }
        uint maxRange { get; }
        IScore[] scores { get; }
        string title { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        IAchievement CreateAchievement();
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        ILeaderboard CreateLeaderboard();
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void Authenticate(ILocalUser user, Action<bool> callback);
        void Authenticate(ILocalUser user, Action<bool, string> callback);
        void LoadFriends(ILocalUser user, Action<bool> callback);
        void LoadScores(ILeaderboard board, Action<bool> callback);
        bool GetLoading(ILeaderboard board);
    }

    public class Local : ISocialPlatform
    {
        LocalUser m_LocalUser;
        readonly Dictionary<string, Achievement> m_Achievements = new Dictionary<string, Achievement>();
        readonly Dictionary<string, List<Score>> m_Scores = new Dictionary<string, List<Score>>();

        public ILocalUser localUser => m_LocalUser ??= new LocalUser(this);

        bool SignedIn(Action<bool> callback)
        {
            if (localUser.authenticated) return true;
            Debug.LogError("You need to authenticate the user first.");
            callback?.Invoke(false);
            return false;
        }

        public void Authenticate(ILocalUser user, Action<bool> callback)
        {
            ((LocalUser)user).m_Authenticated = true;
            callback?.Invoke(true);
        }
        public void Authenticate(ILocalUser user, Action<bool, string> callback)
        {
            ((LocalUser)user).m_Authenticated = true;
            callback?.Invoke(true, null);
        }
        public void LoadFriends(ILocalUser user, Action<bool> callback) => callback?.Invoke(SignedIn(null));
        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => callback?.Invoke(new IUserProfile[0]);

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!SignedIn(callback)) return;
            if (!m_Achievements.TryGetValue(achievementID, out Achievement achievement))
                m_Achievements[achievementID] = achievement = new Achievement { id = achievementID };
            achievement.percentCompleted = progress;
            achievement.lastReportedDate = DateTime.Now;
            callback?.Invoke(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            var list = new List<IAchievement>();
            if (localUser.authenticated)
                foreach (Achievement a in m_Achievements.Values)
                    list.Add(new Achievement(a.id, a.percentCompleted) { lastReportedDate = a.lastReportedDate });
            callback?.Invoke(list.ToArray());
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => callback?.Invoke(new IAchievementDescription[0]);
        public IAchievement CreateAchievement() => new Achievement();

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!SignedIn(callback)) return;
            if (!m_Scores.TryGetValue(board, out List<Score> scores)) m_Scores[board] = scores = new List<Score>();
            scores.Add(new Score { leaderboardID = board, value = score, date = DateTime.Now, userID = localUser.id });
            scores.Sort((a, b) => b.value.CompareTo(a.value));
            for (int i = 0; i < scores.Count; i++) scores[i].rank = i + 1;
            callback?.Invoke(true);
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
            => callback?.Invoke(m_Scores.TryGetValue(leaderboardID, out List<Score> scores) ? scores.ToArray() : new IScore[0]);

        public void LoadScores(ILeaderboard board, Action<bool> callback)
        {
            if (board is Leaderboard local)
                local.m_Scores = m_Scores.TryGetValue(board.id ?? "", out List<Score> scores) ? scores.ToArray() : new IScore[0];
            callback?.Invoke(true);
        }

        public ILeaderboard CreateLeaderboard() => new Leaderboard();
        public bool GetLoading(ILeaderboard board) => false;

        public void ShowAchievementsUI()
        {
            Debug.Log("Social: achievements UI");
            foreach (Achievement a in m_Achievements.Values) Debug.Log($"Social:   {a.id} {a.percentCompleted:0.##}%");
        }

        public void ShowLeaderboardUI() => Debug.Log("Social: leaderboard UI");
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    // The one local player of the default platform.
    public class LocalUser : ILocalUser
    {
        readonly ISocialPlatform m_Platform;
        internal bool m_Authenticated;

        internal LocalUser(ISocialPlatform platform) { m_Platform = platform; }

        public string userName => "Player";
        public string id => "0";
        public bool isFriend => false;
        public UserState state => m_Authenticated ? UserState.Online : UserState.Offline;
        public Texture2D image => null;
        public IUserProfile[] friends => new IUserProfile[0];
        public bool authenticated => m_Authenticated;
        public bool underage => false;

        public void Authenticate(Action<bool> callback) => m_Platform.Authenticate(this, callback);
        public void Authenticate(Action<bool, string> callback) => m_Platform.Authenticate(this, callback);
        public void LoadFriends(Action<bool> callback) => m_Platform.LoadFriends(this, callback);
    }

    public class Achievement : IAchievement
    {
        public Achievement() { }
        public Achievement(string id, double percentCompleted) { this.id = id; this.percentCompleted = percentCompleted; }

        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed => percentCompleted >= 100.0;
        public bool hidden => false;
        public DateTime lastReportedDate { get; internal set; }

        public void ReportProgress(Action<bool> callback) => Social.ReportProgress(id, percentCompleted, callback);
    }

    public class Score : IScore
    {
        public string leaderboardID { get; set; }
        public long value { get; set; }
        public DateTime date { get; internal set; }
        public string formattedValue => value.ToString();
        public string userID { get; internal set; }
        public int rank { get; internal set; }

        public void ReportScore(Action<bool> callback) => Social.ReportScore(value, leaderboardID, callback);
    }

    public class Leaderboard : ILeaderboard
    {
        internal IScore[] m_Scores = new IScore[0];

        /// <summary>
        /// Ignored, so loading the board gives every score it holds, unlike Unity, which keeps
        /// these user IDs to filter by.
        /// </summary>
        public void SetUserFilter(string[] userIDs) { }
        public void LoadScores(Action<bool> callback) => Social.Active.LoadScores(this, callback);
        public bool loading => false;
        public string id { get; set; }
        public UserScope userScope { get; set; }
        public Range range { get; set; }
        public TimeScope timeScope { get; set; }
        public IScore localUserScore => m_Scores.Length > 0 ? m_Scores[0] : null;
        public uint maxRange => (uint)m_Scores.Length;
        public IScore[] scores => m_Scores;
        public string title => id;
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform s_Active;

        /// <summary>
        /// A runtime reset drops the active platform, so the next call builds a new Local with no
        /// signed-in player, achievements or scores; in Unity, Social.Active stays as set.
        /// </summary>
        static Social() { UnityEngine.StandIn.Runtime.onReset += () => s_Active = null; }

        // The platform that the calls below go to; a plug-in (Google Play Games) sets itself here when it activates.
        public static ISocialPlatform Active
        {
            get => s_Active ??= new Local();
            set => s_Active = value;
        }

        public static ILocalUser localUser => Active.localUser;
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => Active.LoadUsers(userIDs, callback);
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) => Active.LoadAchievementDescriptions(callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) => Active.LoadScores(leaderboardID, callback);
        public static ILeaderboard CreateLeaderboard() => Active.CreateLeaderboard();
        public static IAchievement CreateAchievement() => Active.CreateAchievement();
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
