// Stand-in for the Unity engine's UnityEngine.SocialPlatforms interfaces and the static Social front.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; set; }
        string userID { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }

    // The platform until another is made active: the local user signs in at once, scores stay in memory, best first.
    public class LocalPlatform : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();
        readonly Dictionary<string, List<Score>> boards = new Dictionary<string, List<Score>>();

        public ILocalUser localUser { get { return user; } }

        /// <summary>
        /// Here any board name works, a new one is made on its first report, and sign-in is not
        /// checked; Unity's local platform reports only to an existing board for a signed-in user.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            List<Score> list;
            if (!boards.TryGetValue(board, out list)) boards[board] = list = new List<Score>();
            list.Add(new Score(score, user.id));
            list.Sort((a, b) => b.value.CompareTo(a.value));
            if (callback != null) callback(true);
        }

        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            List<Score> list;
            callback(boards.TryGetValue(leaderboardID, out list) ? list.Cast<IScore>().ToArray() : new IScore[0]);
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active { get { return active ?? (active = new LocalPlatform()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    }
}
