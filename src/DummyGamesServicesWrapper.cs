/*
 * Implements IGamesServices without contacting any service. Init only sets the initialized flag.
 * After that, Authenticate and ReportScore report success to their callbacks; before it, they
 * report failure. isAuthenticated is always true, the leaderboard methods have empty bodies, and
 * LoadLeaderboardScores never calls its callback.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;


public class DummyGamesServicesWrapper : IGamesServices {

    public DummyGamesServicesWrapper() {

    }

    public bool initialized { get; private set; }

    /// <summary>
    /// Returns true even before Init or Authenticate has run.
    /// </summary>
    public bool isAuthenticated {
        get {
          return true;
        }
    }


    public void Init() {
        initialized = true;
    }

    public void Authenticate(Action<bool> callback) {
        if (initialized == false) {
            // A null callback is allowed, since every result path checks it before invoking.
            if (callback != null)
                callback(false);
            return;
        }

        if (callback != null)
            callback(true);
    }

    public void ReportScore(long score, string board, Action<bool> callback) {
        if (initialized == false) {
            if (callback != null)
                callback(false);
            return;
        }
        if (callback != null)
            callback(true);
    }

    public void SignOut() {
        if (initialized == false)
            return;
    }

    public void ShowLeaderboards() {
    }

    public void ShowLeaderboard(string id) {
    }

    public void LoadLeaderboardScores(
        string id,
        GamesServices.LeaderboardStart leaderboardStart,
        int rowCount,
        GamesServices.LeaderboardCollection leaderboardCollection,
        GamesServices.LeaderboardTimeSpan leaderboardTimeSpan,
        Action<GamesServices.LeaderboardScoreData> callback) {
    }
}
