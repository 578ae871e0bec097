/*
 * A backend reports sign-in results and loaded leaderboard scores through callbacks rather than
 * return values, and names each leaderboard by a string id both to show it and to load it.
 */
using System;

/// <summary>
/// A games services backend (sign-in and leaderboards) behind GamesServicesManager.
/// </summary>
public interface IGamesServices
{
    bool initialized { get; }
    bool isAuthenticated { get; }

    void Init();
    void Authenticate(Action<bool> callback);
    void SignOut();
    void ShowLeaderboard(string id);
    void LoadLeaderboardScores(string id, GamesServices.LeaderboardStart leaderboardStart, int rowCount, GamesServices.LeaderboardCollection leaderboardCollection, GamesServices.LeaderboardTimeSpan leaderboardTimeSpan, Action<GamesServices.LeaderboardScoreData> callback);
}
