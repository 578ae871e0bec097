// Stand-in for the Play Games plugin's BasicApi: client configuration, leaderboard enums and data.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}

	// Numbered as the game's GamesServices enums, which are cast to these.
	public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }
	public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }
	public enum LeaderboardCollection { Public = 1, Social = 2 }

	public enum UIStatus { Valid = 1, NotAuthorized = -3 }

	public class LeaderboardScoreData
	{
		public string Id { get; internal set; }
		public bool Valid { get; internal set; }
		public string Title { get; internal set; }
		public ulong ApproximateCount { get; internal set; }
		public IScore PlayerScore { get; internal set; }
		public IScore[] Scores { get; internal set; }
	}
}
