/*
 * Runs app-wide startup as a singleton cloned from the Resources prefab "Core/AppManager". Awake
 * prepares player prefs encryption, keeps the object across scenes, restores time scale and saved
 * volume, and starts the games services and Facebook managers. Start counts the session, stamps
 * the current time, moves the previous session date into lastSession, seeds the random helper,
 * sets initialized and fires optional SendMessage callbacks. Pausing the app freezes time and
 * mutes audio, and resuming restores the cached values.
 */
using System;
using UnityEngine;

public class AppManager : MonoBehaviour
{
    private const string RESOURCE_NAME = "Core/AppManager";
    private static AppManager _instance = null;

    /// <summary>
    /// The instance.
    /// </summary>
    private static AppManager instance
    {
        // A missing prefab only logs an error, so this returns null and the static contactUs
        // getters dereference null.
        get
        {
            if (_instance == null)
            {
                AppManager manager = Resources.Load<AppManager>(RESOURCE_NAME);
                if (manager != null)
                {
                    _instance = Instantiate<AppManager>(manager);
                    GameObjectHelper.RemoveCloneInName(_instance);
                }
                else Debugger.LogError("the resource AppManager can't find");
            }
            return _instance;
        }
    }

    public static bool initialized { get; private set; }

    public int sessions
    {
        get;
        private set;
    }

    public string _contactUsAddress;

    public static string contactUsAddress
    {
        get { return instance._contactUsAddress; }
    }

    public string _contactUsSubjectLocalizationKey;

    public static string contactUsSubjectLocalizationKey
    {
        get { return instance._contactUsSubjectLocalizationKey; }
    }

    public string _contactUsBodyLocalizationKey;

    public static string contactUsBodyLocalizationKey
    {
        get { return instance._contactUsBodyLocalizationKey; }
    }

    public static DateTime now { get; private set; }

    public string onInitializedCallback;
    public string onReceiveServerTimeCallback;

    private float cacheTimeScale;
    private float cacheVolume;

    private void Awake()
    {
        // initialized is static and becomes true in Start, so any later AppManager skips the rest
        // of its Awake.
        if (initialized) return;
        initialized = false;

        // Prefs are encrypted only when the debugger is off.
        PlayerPrefsHelper.enableEncryptionMode = !Debugger.isDebugging;
        DontDestroyOnLoad(this);

        Time.timeScale = 1;
        // Clamp01 keeps a stored volume within 0 to 1; for example, 1.4 becomes 1 and -0.2 becomes
        // 0.
        AudioListener.volume = Mathf.Clamp01(PlayerPrefsObject.volume());
        // These values are cached so that resuming restores them even if no pause has recorded
        // newer ones.
        cacheTimeScale = Time.timeScale;
        cacheVolume = AudioListener.volume;

        GamesServicesManager.Init();
        FacebookManager.Init();
    }

    private void Start()
    {
        now = SystemHelper.minDateTime;
        // Reads the stored session count, passes that count plus one back, and keeps whatever the
        // call returns.
        sessions = PlayerPrefsObject.sessions(PlayerPrefsObject.sessions() + 1);
        // RefreshNow runs the callback synchronously, so the session dates are saved before
        // seeding and before initialized becomes true.
        RefreshNow(delegate
        {
            DateTime currentSession = PlayerPrefsObject.currentSession();
            Debugger.Log(currentSession);
            // lastSession moves forward only when the stored session is earlier than now, so a
            // clock set backwards leaves it unchanged.
            if (currentSession < now)
            {
                PlayerPrefsObject.lastSession(currentSession);
            }
            PlayerPrefsObject.currentSession(now);
            if (!SystemHelper.IsNullOrEmpty(onReceiveServerTimeCallback))
            {
                SendMessage(onReceiveServerTimeCallback, SendMessageOptions.DontRequireReceiver);
            }
        });
        RandomHelper.Seed(RandomHelper.SeedType.Ticks);
        initialized = true;
        if (!SystemHelper.IsNullOrEmpty(onInitializedCallback))
        {
            SendMessage(onInitializedCallback, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnApplicationPause(bool pause)
    {
        // The values are cached before zeroing them, so resume puts back exactly what was playing
        // before the pause.
        if (pause)
        {
            cacheTimeScale = Time.timeScale;
            Time.timeScale = 0;
            cacheVolume = AudioListener.volume;
            AudioListener.volume = 0;
        }
        else
        {
            Time.timeScale = cacheTimeScale;
            AudioListener.volume = cacheVolume;
        }
    }

    public static void Init()
    {
        instance._Init();
    }

    private void _Init()
    {
    }

    public static void RefreshNow(Action callback = null)
    {
        now = SystemHelper.minDateTime; // invalidate datetime
        // now comes from the device's UTC clock, and the callback, when given, runs immediately
        // after the log line.
        now = DateTime.UtcNow;
        Debugger.Log("Server Time: {0} {1}", now.ToShortDateString(), now.ToShortTimeString());
        if (callback != null) callback();
    }
}
