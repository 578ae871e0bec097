/*
 * Gives each subclass type one lazily created instance and builds prefs keys from the prefix that
 * the subclass supplies through GetFormattedPrefix.
 */
using UnityEngine;

public abstract class PlayerPrefsObjectBase<T> where T : PlayerPrefsObject, new()
{
    private static T _instance = null;
    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }

    protected static string prefix
    {
        get
        {
            return instance.GetFormattedPrefix();
        }
    }

    public static string FormatKey(string rawKey)
    {
        if (!SystemHelper.IsNullOrEmpty(prefix))
        {
            // With prefix "p1" and key "volume" this yields "p1_volume"; an empty prefix returns
            // the key unchanged.
            return string.Format("{0}_{1}", prefix, rawKey);
        }
        return rawKey;
    }

    public static void DeleteAll()
    {
        // This forwards to PlayerPrefsHelper.DeleteAll and does not use this type's prefix.
        PlayerPrefsHelper.DeleteAll();
    }

    public static void Reset()
    {
        // Reset discards the old instance and creates a fresh T, so any state cached in the old
        // one is lost.
        _instance = null;
        _instance = new T();
    }

    protected virtual string GetFormattedPrefix()
    {
        return string.Empty;
    }
}
