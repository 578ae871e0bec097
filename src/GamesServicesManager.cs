/*
 * Runs games services through a lazily created plain-class singleton that delegates to an
 * IGamesServices implementation. Init must be called first, because gameServices stays null until
 * Init creates the Google Play wrapper, and the other members dereference it. alreadyLogged is
 * persisted through PlayerPrefsHelper with a nullable cache. Authenticate records each outcome
 * there, and TryRequest authenticates only when not already signed in.
 */
using UnityEngine;

public class GamesServicesManager
{
    private static GamesServicesManager _instance = null;
    private static GamesServicesManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GamesServicesManager();
            }
            return _instance;
        }
    }

    private IGamesServices gameServices;

    public static bool initialized
    {
        get
        {
            return instance.gameServices.initialized;
        }
    }

    public static bool isAuthenticated
    {
        get
        {
            return instance.gameServices.isAuthenticated;
        }
    }

    private bool? _alreadyLogged = null;
    public static bool alreadyLogged
    {
        get
        {
            // The getter passes null as the value and the setter passes the new value, both with
            // key "alreadyLogged" and the cached _alreadyLogged field.
            return PlayerPrefsHelper.GetSetBoolProperty(ref instance._alreadyLogged, "alreadyLogged", null, false);
        }

        set
        {
            PlayerPrefsHelper.GetSetBoolProperty(ref instance._alreadyLogged, "alreadyLogged", value, false);
        }
    }

    public static void Init()
    {
        // Each call replaces gameServices with a new wrapper and initializes it again.
        instance.gameServices = new GooglePlayGamesServicesWrapper();
        instance.gameServices.Init();
    }

    public static void Authenticate(System.Action<bool> callback)
    {
        instance.gameServices.Authenticate((success) =>
        {
            // Every outcome is saved, so a failed sign-in sets alreadyLogged back to false.
            GamesServicesManager.alreadyLogged = success;
            callback(success);
        });
    }

    public static void SignOut()
    {
        instance.gameServices.SignOut();
    }

    public static void ReportScore(long score, string board, System.Action<bool> callback = null)
    {
    }

    public static void ShowLeaderboards()
    {
    }

    public static void ShowLeaderboard(string id)
    {
        instance.gameServices.ShowLeaderboard(id);
    }

    public static void LoadLeaderboardScores(string id, GamesServices.LeaderboardStart leaderboardStart, int rowCount, GamesServices.LeaderboardCollection leaderboardCollection, GamesServices.LeaderboardTimeSpan leaderboardTimeSpan, System.Action<GamesServices.LeaderboardScoreData> callback)
    {
        instance.gameServices.LoadLeaderboardScores(id, leaderboardStart, rowCount, leaderboardCollection, leaderboardTimeSpan, callback);
    }

    public static void TryRequest(System.Action<bool> callback)
    {
        if (!isAuthenticated)
        {
            Authenticate(callback);
        }
        else
        {
            // Already authenticated: the callback gets true at once, without contacting the
            // service.
            callback(true);
        }
    }
}
