/// <summary>
/// The game's leaderboards on the games services: which board holds what, and when scores go
/// there.
/// </summary>
public static class LeaderboardsHelper
{
    /// <summary>
    /// All opens the list of every board.
    /// </summary>
    public enum Mode
    {
        All,
        TotalDistance,
        ThiefModeWins,
        PoliceModeWins
    }

    private const string totalDistanceId = "leaderboard_total_distance";
    private const string thiefModeWinsId = "leaderboard_thief_mode_wins";
    private const string policeModeWinsId = "leaderboard_police_mode_wins";
    /// <summary>
    /// One board per challenge race, by race index.
    /// </summary>
    private const string challengeRaceBestLapId = "leaderboard_challenge_race_{0}_best_lap";

    /// <summary>
    /// Signs in first when needed; nothing opens if sign-in fails.
    /// </summary>
    public static void ShowLeaderboard(Mode mode)
    {
        GamesServicesManager.TryRequest(success =>
        {
            if (!success)
            {
                return;
            }
            switch (mode)
            {
                case Mode.TotalDistance:
                    GamesServicesManager.ShowLeaderboard(totalDistanceId);
                    break;
                case Mode.ThiefModeWins:
                    GamesServicesManager.ShowLeaderboard(thiefModeWinsId);
                    break;
                case Mode.PoliceModeWins:
                    GamesServicesManager.ShowLeaderboard(policeModeWinsId);
                    break;
                default:
                    GamesServicesManager.ShowLeaderboards();
                    break;
            }
        });
    }

    /// <summary>
    /// Reports the saved totals after a game: the distance in whole metres always, and the wins
    /// of the chase mode that was played.
    /// </summary>
    public static void SaveGamesServices(AppConst.GameMode gameMode)
    {
        GamesServicesManager.ReportScore((long)PlayerPrefsObject.totalDistance(), totalDistanceId);
        if (gameMode == AppConst.GameMode.Thief)
        {
            GamesServicesManager.ReportScore(PlayerPrefsObject.thief_mode_won_count(), thiefModeWinsId);
        }
        else if (gameMode == AppConst.GameMode.Police)
        {
            GamesServicesManager.ReportScore(PlayerPrefsObject.police_mode_won_count(), policeModeWinsId);
        }
    }

    /// <summary>
    /// The lap time goes in milliseconds; float.MaxValue (no lap yet) is not reported.
    /// </summary>
    public static void GameServicesReportScore_ChallengeRaceBestLap(int index, float bestLapTime)
    {
        if (bestLapTime == float.MaxValue)
        {
            return;
        }
        GamesServicesManager.ReportScore((long)(bestLapTime * 1000f), string.Format(challengeRaceBestLapId, index));
    }

    public static void GameServicesTryShowLeaderboards_ChallengeRaceBestLap(int index)
    {
        GamesServicesManager.TryRequest(success =>
        {
            if (success)
            {
                GamesServicesManager.ShowLeaderboard(string.Format(challengeRaceBestLapId, index));
            }
        });
    }
}
