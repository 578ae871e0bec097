/*
 * Implements IGamesServices on the Google Play Games plugin. Init must run first: it configures
 * PlayGamesPlatform, activates it as Social.Active and sets initialized. Until Init has run,
 * Authenticate and ReportScore fail through their callbacks and SignOut does nothing.
 * Authentication and score reporting go through Unity's Social API. The leaderboard UI and score
 * loading call PlayGamesPlatform.Instance directly without checking initialized.
 */
using System;
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.SocialPlatforms;

public class GooglePlayGamesServicesWrapper : IGamesServices {

    public GooglePlayGamesServicesWrapper() {

    }

    public bool initialized { get; private set; }

    public bool isAuthenticated {
        get {
          return GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated();
        }
    }


    public void Init() {
        // Builds the default client configuration with no extra options.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = Debugger.isDebugging;
        // Activate the Play Games platform. This will make it the default
        // implementation of Social.Active
        PlayGamesPlatform.Activate();
        initialized = true;
    }

    public void Authenticate(Action<bool> callback) {
        if (initialized == false) {
            if (callback != null)
                callback(false);
            return;
        }

        // Relies on Activate in Init having made Play Games the active Social platform. The
        // callback is passed straight through.
        Social.localUser.Authenticate(callback);
    }

    public void SignOut() {
        if (initialized == false)
            return;
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
    }

    public void ReportScore(long score, string board, Action<bool> callback) {
        if (initialized == false) {
            if (callback != null)
                callback(false);
            return;
        }
        Social.ReportScore(score, board, callback);
    }

    public void ShowLeaderboards() {
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    public void ShowLeaderboard(string id) {
        // Opens one leaderboard on its weekly time span, with no completion callback.
        GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(id, LeaderboardTimeSpan.Weekly, null);
    }

    public void LoadLeaderboardScores(
        string id,
        GamesServices.LeaderboardStart leaderboardStart,
        int rowCount,
        GamesServices.LeaderboardCollection leaderboardCollection,
        GamesServices.LeaderboardTimeSpan leaderboardTimeSpan,
        Action<GamesServices.LeaderboardScoreData> callback) {
        // The casts convert by numeric value from the GamesServices enums to the plugin enums. The
        // unqualified names refer to the plugin types brought in by the GooglePlayGames.BasicApi
        // import.
        PlayGamesPlatform.Instance.LoadScores(
            id,
            (LeaderboardStart)leaderboardStart,
            rowCount,
            (LeaderboardCollection)leaderboardCollection,
            (LeaderboardTimeSpan)leaderboardTimeSpan,
            (LeaderboardScoreData data ) => {
                // Copies the plugin result into GamesServices.LeaderboardScoreData so that callers
                // never handle plugin types. callback must not be null, because it is invoked
                // directly.
                var scoreData = GamesServices.LeaderboardScoreData.Factory(data.Id, data.ApproximateCount, data.Title, data.Valid, data.PlayerScore, data.Scores);
                callback(scoreData);
            }
        );
    }
}
