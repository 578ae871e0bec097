/*
 * Declares leaderboard options and a result type that IGamesServices implementations share.
 * GooglePlayGamesServicesWrapper casts these enums by number to the Google Play Games enums, so
 * their values must keep matching those types. LeaderboardScoreData holds one loaded page of
 * scores and is built through Factory.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms.Impl;

public class GamesServices {

    public enum LeaderboardStart  {
        TopScores = 1,
        PlayerCentered = 2
    }

    public enum LeaderboardTimeSpan {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }

    public enum LeaderboardCollection {
        Public = 1,
        Social = 2
    }




    public class LeaderboardScoreData {
        public string id { get; set; }
        /// <summary>
        /// Filled from the plugin's approximate total, so it can differ from the length of scores.
        /// </summary>
        public ulong count { get; set; }
        public string title { get; set; }
        public bool valid { get; set; }
        public IScore playerScore { get; set; }
        public IScore[] scores { get; set; }

        public LeaderboardScoreData() {
            
        }

        /// <summary>
        /// Assigns the arguments as given. The scores array and score objects are shared by
        /// reference, not copied.
        /// </summary>
        public static LeaderboardScoreData Factory(string id, ulong count, string title, bool valid, IScore playerScore, IScore[] scores) {
            var item = new LeaderboardScoreData();
            item.id = id;
            item.count = count;
            item.title = title;
            item.valid = valid;
            item.playerScore = playerScore;
            item.scores = scores;

            return item;
        }
    }
}
