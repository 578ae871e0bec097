/*
 * Gives typed, cached access to stored player settings and statistics. Each static accessor takes
 * an optional value and passes four things to a PlayerPrefsHelper GetSet method: the matching
 * nullable field on the singleton by ref, a key, that value and a default. Most keys are built
 * with FormatKey, while version, countryCode and volume use their literal names. A few accessors
 * add rules of their own: clamping, text normalising, or the rate-us counter, which reads and
 * writes its key directly.
 */
using System;
using UnityEngine;

public class PlayerPrefsObject : PlayerPrefsObjectBase<PlayerPrefsObject> {
    protected string _version;
    protected string _countryCode;
    /// <summary>
    /// These fields are passed by ref to PlayerPrefsHelper, so they keep per-key state on the
    /// single instance between calls.
    /// </summary>
    protected float? _volume;
    protected int? _sessions;
    protected DateTime? _lastSession;
    protected DateTime? _currentSession;
    protected bool? _showRateUs;
    protected bool? _enableFog;
    protected bool? _enableShadows;
    protected bool? _enableMipmaps;
    protected bool? _enableFX;
    protected float? _elapsedTime;
    protected float? _totalDistance;
    protected float? _chaseElapsedTime;
    protected float? _distanceInChase;
    protected int? _thief_mode_chase_count;
    protected int? _thief_mode_won_count;
    protected int? _police_mode_chase_count;
    protected int? _police_mode_won_count;
    protected float? _fastestEscape;
    protected float? _longerChaseTime;
    protected int? _steeringMode;
    protected int? _unit;
    protected string _selectedCar;
    protected string _selectedCivilCar;
    protected string _selectedPoliceCar;
    protected int? _policeModeLevel;
    protected int? _credits;
    protected DateTime? _lastShareGift;
    protected int? _rewardedVideoGiftCarCnt;
    protected bool? _enableMap;
    protected bool? _enableGauge;
    protected float? _tractionControl;
    protected float? _brakeAssist;
    protected float? _steeringLimit;
    protected float? _steeringAssist;

    public static string version(string value = null) {
        // Trim and lower-casing apply only to the returned string, and the argument reaches the
        // helper as given. For example, " US" and "us" both read back as "us".
        return PlayerPrefsHelper.GetSetStringProperty(ref instance._version, "version", value, string.Empty).Trim().ToLower();
    }
    public static string countryCode(string value = null) {
        return PlayerPrefsHelper.GetSetStringProperty(ref instance._countryCode, "countryCode", value, string.Empty).Trim().ToLower();
    }
    public static float volume(float? value = null) {
        return PlayerPrefsHelper.GetSetFloatProperty(ref instance._volume, "volume", value, 1f);
    }
    public static int sessions(int? value = null) {
        return PlayerPrefsHelper.GetSetIntProperty(ref instance._sessions, FormatKey("sessions"), value, 0);
    }
    public static DateTime lastSession(DateTime? value = null) {
        // Dates that were never set fall back to SystemHelper.minDateTime, which callers can
        // compare against.
        return PlayerPrefsHelper.GetSetDateTimeProperty(ref instance._lastSession, FormatKey("lastSession"), value, SystemHelper.minDateTime);
    }
    public static DateTime currentSession(DateTime? value = null) {
        return PlayerPrefsHelper.GetSetDateTimeProperty(ref instance._currentSession, FormatKey("currentSession"), value, SystemHelper.minDateTime);
    }
    /// <summary>
    /// Keeps a counter under showRateUsCnt. Each call without isDone adds one, wraps back to 1 once
    /// it passes frequency, and returns true when it equals frequency. With frequency 10 and a
    /// count of 0, calls one to nine return false, the tenth returns true, and the eleventh stores
    /// 1 again.
    /// </summary>
    public static bool showRateUs(int frequency = 10, bool? isDone = null) {
        var key = FormatKey("showRateUsCnt");
        if (!isDone.HasValue) {
            int count = PlayerPrefsHelper.GetInt(key, 0);
            // A negative count is the done marker written below, so the prompt is never offered
            // again and the counter stays as it is.
            if (count < 0) {
                return false;
            }
            count++;
            if (count > frequency) {
                count = 1;
            }
            PlayerPrefsHelper.SetInt(key, count);
            return count == frequency;
        }
        // Done stores -1 permanently. Not done restarts the cycle at 1, so the next true comes
        // after frequency minus one further calls.
        PlayerPrefsHelper.SetInt(key, isDone.Value ? -1 : 1);
        return false;
    }
    public static bool rateUsDone(bool? value = null) {
        if (value.HasValue) {
            // frequency is ignored when isDone has a value, so 0 is passed.
            showRateUs(0, value.Value);
        }
        // Reads the stored counter on every call, and done means it is negative.
        return PlayerPrefsHelper.GetInt(FormatKey("showRateUsCnt"), 0) < 0;
    }
    public static bool enableFog(bool? value = null) {
        return PlayerPrefsHelper.GetSetBoolProperty(ref instance._enableFog, FormatKey("enableFog"), value, true);
    }
    public static bool enableShadows(bool? value = null) {
        return PlayerPrefsHelper.GetSetBoolProperty(ref instance._enableShadows, FormatKey("enableShadows"), value, true);
    }
    public static bool enableMipmaps(bool? value = null) {
        return PlayerPrefsHelper.GetSetBoolProperty(ref instance._enableMipmaps, FormatKey("enableMipmaps"), value, true);
    }
    public static bool enableFX(bool? value = null) {
        return PlayerPrefsHelper.GetSetBoolProperty(ref instance._enableFX, FormatKey("enableFX"), value, true);
    }

    protected override string GetFormattedPrefix() {
        return string.Empty;
    }

    public static float elapsedTime(float? value = null) {
        return PlayerPrefsHelper.GetSetFloatProperty(ref instance._elapsedTime, FormatKey("elapsedTime"), value, 0f);
    }
    public static float totalDistance(float? value = null) {
        return PlayerPrefsHelper.GetSetFloatProperty(ref instance._totalDistance, FormatKey("totalDistance"), value, 0f);
    }
    public static float chaseElapsedTime(float? value = null) {
        return PlayerPrefsHelper.GetSetFloatProperty(ref instance._chaseElapsedTime, FormatKey("chaseElapsedTime"), value, 0f);
    }
    public static float distanceInChase(float? value = null) {
        return PlayerPrefsHelper.GetSetFloatProperty(ref instance._distanceInChase, FormatKey("distanceInChase"), value, 0f);
    }
    public static int thief_mode_chase_count(int? value = null) {
        return PlayerPrefsHelper.GetSetIntProperty(ref instance._thief_mode_chase_count, FormatKey("thief_mode_chase_count"), value, 0);
    }
    public static int thief_mode_won_count(int? value = null) {
        return PlayerPrefsHelper.GetSetIntProperty(ref instance._thief_mode_won_count, FormatKey("thief_mode_won_count"), value, 0);
    }
    public static int police_mode_chase_count(int? value = null) {
        // The key literal ends with a space, and stored data is only found under that exact text.
        return PlayerPrefsHelper.GetSetIntProperty(ref instance._police_mode_chase_count, FormatKey("police_mode_chase_count "), value, 0);
    }
    public static int police_mode_won_count(int? value = null) {
        return PlayerPrefsHelper.GetSetIntProperty(ref instance._police_mode_won_count, FormatKey("police_mode_won_count "), value, 0);
    }
    public static float fastestEscape(float? value = null) {
        // Defaults to float.MaxValue rather than 0, so an unset value is larger than any recorded
        // finite time.
        return PlayerPrefsHelper.GetSetFloatProperty(ref instance._fastestEscape, FormatKey("fastestEscape"), value, float.MaxValue);
    }
    public static float longerChaseTime(float? value = null) {
        return PlayerPrefsHelper.GetSetFloatProperty(ref instance._longerChaseTime, FormatKey("longerChaseTime"), value, 0f);
    }
    /// <summary>
    /// Clamps twice. The incoming mode is forced into 0..1 before it is passed on, and the returned
    /// int is clamped again, so a stored 5 reads back as mode 1.
    /// </summary>
    public static VehicleETCInput.SteeringMode steeringMode(VehicleETCInput.SteeringMode? value = null) {
        int? mode = null;
        if (value.HasValue) {
            mode = Mathf.Clamp((int)value.Value, 0, 1);
        }
        return (VehicleETCInput.SteeringMode)Mathf.Clamp(PlayerPrefsHelper.GetSetIntProperty(ref instance._steeringMode, FormatKey("steeringMode"), mode, 0), 0, 1);
    }
    public static int unit(int? value = null) {
        return PlayerPrefsHelper.GetSetIntProperty(ref instance._unit, FormatKey("unit"), value, 0);
    }
    public static string selectedCar(string value = null) {
        return PlayerPrefsHelper.GetSetStringProperty(ref instance._selectedCar, FormatKey("selectedCar"), value, string.Empty);
    }
    public static string selectedCivilCar(string value = null) {
        return PlayerPrefsHelper.GetSetStringProperty(ref instance._selectedCivilCar, FormatKey("selectedCivilCar"), value, string.Empty);
    }
    public static string selectedPoliceCar(string value = null) {
        return PlayerPrefsHelper.GetSetStringProperty(ref instance._selectedPoliceCar, FormatKey("selectedPoliceCar"), value, string.Empty);
    }
    public static int policeModeLevel(int? value = null) {
        return PlayerPrefsHelper.GetSetIntProperty(ref instance._policeModeLevel, FormatKey("policeModeLevel"), value, 0);
    }
    /// <summary>
    /// Negative amounts become 0 before being passed on; for example, -50 is stored as 0. The
    /// int.MaxValue bound never changes a value. Unset credits default to
    /// GameSettings.startingCredits.
    /// </summary>
    public static int credits(int? value = null) {
        if (value.HasValue) {
            value = Mathf.Clamp(value.Value, 0, int.MaxValue);
        }
        return PlayerPrefsHelper.GetSetIntProperty(ref instance._credits, FormatKey("credits"), value, GameSettings.startingCredits);
    }
    public static DateTime lastShareGift(DateTime? value = null) {
        return PlayerPrefsHelper.GetSetDateTimeProperty(ref instance._lastShareGift, FormatKey("lastShareGift"), value, SystemHelper.minDateTime);
    }
    public static int rewardedVideoGiftCarCnt(int? value = null) {
        return PlayerPrefsHelper.GetSetIntProperty(ref instance._rewardedVideoGiftCarCnt, FormatKey("rewardedVideoGiftCarCnt"), value, 0);
    }
    public static bool enableMap(bool? value = null) {
        return PlayerPrefsHelper.GetSetBoolProperty(ref instance._enableMap, FormatKey("enableMap"), value, true);
    }
    public static bool enableGauge(bool? value = null) {
        return PlayerPrefsHelper.GetSetBoolProperty(ref instance._enableGauge, FormatKey("enableGauge"), value, true);
    }
    public static float tractionControl(float? value = null) {
        // Traction control and the following assist and steering values default to 1 when unset.
        return PlayerPrefsHelper.GetSetFloatProperty(ref instance._tractionControl, FormatKey("tractionControl"), value, 1f);
    }
    public static float brakeAssist(float? value = null) {
        return PlayerPrefsHelper.GetSetFloatProperty(ref instance._brakeAssist, FormatKey("brakeAssist"), value, 1f);
    }
    public static float steeringLimit(float? value = null) {
        return PlayerPrefsHelper.GetSetFloatProperty(ref instance._steeringLimit, FormatKey("steeringLimit"), value, 1f);
    }
    public static float steeringAssist(float? value = null) {
        return PlayerPrefsHelper.GetSetFloatProperty(ref instance._steeringAssist, FormatKey("steeringAssist"), value, 1f);
    }
}
