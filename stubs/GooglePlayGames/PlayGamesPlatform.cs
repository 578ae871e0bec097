// Stand-in for the Play Games plugin's PlayGamesPlatform: no sign-in service here; sign-in answers as the test hook
// LocalUser.signInAccepted says, scores stay in memory (best first), the leaderboard screen shown is noted.
using System;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		public static bool DebugLogEnabled;

		LocalUser user = new LocalUser();
		readonly LocalPlatform scores = new LocalPlatform();

		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }

		/// <summary>Makes this platform the one behind UnityEngine.Social.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return user; } }
		public bool IsAuthenticated() { return user.authenticated; }
		public void SignOut() { user = new LocalUser(); }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!IsAuthenticated()) { if (callback != null) callback(false); return; }
			scores.ReportScore(score, board, callback);
		}

		public void ShowLeaderboardUI() { }

		public void ShowLeaderboardUI(string leaderboardId, LeaderboardTimeSpan span, Action<UIStatus> callback)
		{
			if (IsAuthenticated()) shownLeaderboard = leaderboardId + " " + span;
			if (callback != null) callback(IsAuthenticated() ? UIStatus.Valid : UIStatus.NotAuthorized);
		}

		/// <summary>Answers at once with the board's first rowCount scores and the user's own best.</summary>
		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
			LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
		{
			scores.LoadScores(leaderboardId, all => callback(new LeaderboardScoreData
			{
				Id = leaderboardId,
				Valid = true,
				Title = leaderboardId,
				ApproximateCount = (ulong)all.Length,
				PlayerScore = all.FirstOrDefault(s => s.userID == user.id),
				Scores = all.Take(rowCount).ToArray()
			}));
		}

		/// <summary>The stand-in's own: the leaderboard screen last shown, as "id span".</summary>
		public string shownLeaderboard { get; private set; }
	}
}
