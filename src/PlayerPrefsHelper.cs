/*
 * Stores and reads typed values in Unity PlayerPrefs, and can pass both the key and the value
 * through SecurityHelper's reversible string transform. Writes and reads must use the same
 * enableEncryptionMode. In that mode the stored key name is itself transformed, and numbers and
 * bools are kept as strings rather than as native ints or floats. Objects go through CommonHelper
 * JSON and DateTimes through a fixed text pattern. The GetSet*Property helpers add a nullable
 * cache field on top of these calls, for use in property getters and setters.
 */
using System;

using UnityEngine;

public static class PlayerPrefsHelper
{
    /// <summary>
    /// Saves keep millisecond precision, so any ticks below a millisecond are lost on a round trip.
    /// </summary>
    private const string UTC_FORMAT = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff";

    /// <summary>
    /// This flag is read on every call, so changing it changes where later calls look. Values
    /// written in the other mode are then not found.
    /// </summary>
    public static bool enableEncryptionMode {  get;  set; }

    static PlayerPrefsHelper ()
    {
        // Encryption is on from the first use of the class.
        enableEncryptionMode = true;
    }

    #region Player Pref Set Methods
    public static void SetObject<T> (string key, T value)
    {
        // The value is serialized to JSON before encryption, so GetObject must decrypt first and
        // then deserialize.
        string v = CommonHelper.JSONSerialize(value);

        if (enableEncryptionMode) {
            // SecurityHelper.Encrypt has no random element, so the same key always yields the same
            // stored name, and that is what lets the Get methods find the entry.
            key = SecurityHelper.Encrypt (key);
            v = SecurityHelper.Encrypt (v);
        }

        PlayerPrefs.SetString (key, v);
    }

    public static void SetString (string key, string value)
    {
        if (enableEncryptionMode) {
            key = SecurityHelper.Encrypt (key);
            value = SecurityHelper.Encrypt (value);
        }

        PlayerPrefs.SetString (key, value);
    }

    public static void SetFloat (string key, float value)
    {
        if (enableEncryptionMode) {
            key = SecurityHelper.Encrypt (key);
            string v = SecurityHelper.Encrypt (value);
            // In this mode the float is stored as a string, so reading it directly with
            // PlayerPrefs.GetFloat would not return the value.
            PlayerPrefs.SetString (key, v);
        } else {
            PlayerPrefs.SetFloat (key, value);
        }
    }

    public static void SetInt (string key, int value)
    { 
        if (enableEncryptionMode) {
            key = SecurityHelper.Encrypt (key);
            string v = SecurityHelper.Encrypt (value);
            PlayerPrefs.SetString (key, v);
        } else {
            PlayerPrefs.SetInt (key, value);
        }
    }

    public static void SetBool (string key, bool value)
    {
        if (enableEncryptionMode) {
            key = SecurityHelper.Encrypt (key);
            // Bools are stored as 1 or 0, and GetBool treats only 1 as true.
            string v = SecurityHelper.Encrypt (value ? 1 : 0);
            PlayerPrefs.SetString (key, v);
        } else {
            PlayerPrefs.SetInt (key, value ? 1 : 0);
        }
    }

    public static void SetDateTime (string key, DateTime value)
    { 
        string v = value.ToString (UTC_FORMAT);
        SetString (key, v);
    }
#endregion

#region Player Pref Get Methods

    public static T GetObject<T> (string key)
    {
        return GetObject<T> (key, default (T));
    }

    public static T GetObject<T> (string key, T defaulValue)
    {
        // A missing key and a stored empty string both leave jsonObject empty, so the default is
        // returned without calling the deserializer.
        T result = defaulValue;
      
        string jsonObject = string.Empty;

        if (enableEncryptionMode) {
            key = SecurityHelper.Encrypt (key);

            if (PlayerPrefs.HasKey (key)) {
                jsonObject = SecurityHelper.Decrypt (PlayerPrefs.GetString (key));
            }
        } else  {
            if (PlayerPrefs.HasKey (key)) {
                jsonObject = PlayerPrefs.GetString (key);
            }
        }

        if (!string.IsNullOrEmpty (jsonObject)) {
            result = CommonHelper.JSONDeserialize<T>(jsonObject);
        }

        return result;
    }

    public static string GetString (string key, string defaultValue)
    {
        if (enableEncryptionMode) {
            key = SecurityHelper.Encrypt (key);

            if (PlayerPrefs.HasKey (key)) {
                return SecurityHelper.Decrypt (PlayerPrefs.GetString (key));
            } else {
                return defaultValue;
            }
        } else {
            return PlayerPrefs.GetString (key, defaultValue);
        }
    }

    public static float GetFloat (string key, float defaultValue)
    {
        if (enableEncryptionMode) {
            key = SecurityHelper.Encrypt (key);

            if (PlayerPrefs.HasKey (key)) {
                // FloatDecrypt returns 0, not defaultValue, when the stored text does not parse.
                return SecurityHelper.FloatDecrypt (PlayerPrefs.GetString (key));
            } else {
                return defaultValue;
            }
        } else {
            return PlayerPrefs.GetFloat (key, defaultValue);
        }
    }

    public static int GetInt (string key, int defaultValue)
    {
        if (enableEncryptionMode) {
            key = SecurityHelper.Encrypt (key);

            if (PlayerPrefs.HasKey (key)) {
                // IntDecrypt returns 0, not defaultValue, when the stored text does not parse.
                return SecurityHelper.IntDecrypt (PlayerPrefs.GetString (key));
            } else {
                return defaultValue;
            }
        } else {
            return PlayerPrefs.GetInt (key, defaultValue);
        }
    }

    public static bool GetBool (string key, bool defaultValue)
    {
        if (enableEncryptionMode) {
            key = SecurityHelper.Encrypt (key);

            if (PlayerPrefs.HasKey (key)) {
                // An entry that does not parse decrypts to 0 and so reads as false, not as
                // defaultValue.
                int i = SecurityHelper.IntDecrypt (PlayerPrefs.GetString (key));
                return i == 1;
            } else {
                return defaultValue;
            }
        } else {
            return PlayerPrefs.GetInt (key, defaultValue ? 1 : 0) == 1;
        }
    }

    public static DateTime GetDateTime (string key, DateTime defaultValue)
    { 
        string v = string.Empty;
        // The default is formatted with the same pattern, so a missing key parses back to
        // defaultValue to the millisecond.
        v = GetString (key, defaultValue.ToString (UTC_FORMAT));

        DateTime result;
        // TryParse uses current-culture rules. If parsing fails, the text is logged and the
        // default is returned.
        bool parsed = DateTime.TryParse (v, out result);
        if (parsed) {
            return result;
        } else {
            Debugger.LogError ("GetDateTime parse error :: {0}", v);
            return defaultValue;
        }
    }
#endregion

#region Player Pref Delete Methods
    /// <summary>
    /// Deletes all PlayerPrefs
    /// </summary>
    public static void DeleteAll ()
    {
        // This clears every PlayerPrefs entry, including entries not written through this class.
        PlayerPrefs.DeleteAll ();
    }

    /// <summary>
    /// Delete the player pref with this key
    /// </summary>
    /// <param name="key">Key.</param>
    public static void Delete (string key)
    {
        // The key must be transformed exactly as the Set methods do, or the stored name will not
        // match. A null key is passed on unchanged.
        if (enableEncryptionMode && key != null) {
            key = SecurityHelper.Encrypt (key);
        }

        PlayerPrefs.DeleteKey (key);
    }
#endregion

#region Player Pref Set-Get Helpers methods
    /// <summary>
    /// A null value means read and a non-null value means write. local caches the result, so only
    /// the first read touches PlayerPrefs. For example, with local and value both null the pref is
    /// loaded and cached, the next read returns the cache, and a write updates both the pref and
    /// the cache.
    /// </summary>
    public static float GetSetFloatProperty(ref float? local, string playerPrefKey, float? value, float defaultValue = 0)
    {
        if (value == null)
        {
            if (local == null)
            {
                // Once local is set, later changes made to this pref through other calls are not
                // seen here.
                local = GetFloat(playerPrefKey, defaultValue);
            }
        }
        else
        {
            SetFloat(playerPrefKey, (float)value);
            local = value;
        }

        return ((float)local);
    }

    /// <summary>
    /// Uses the same read-or-write caching scheme as GetSetFloatProperty.
    /// </summary>
    public static int GetSetIntProperty(ref int? local, string playerPrefKey, int? value, int defaultValue = 0)
    {
        if(value == null)
        {
            if(local == null)
            {
                local = GetInt(playerPrefKey, defaultValue);
            }
        }
        else
        {
            SetInt(playerPrefKey, (int)value);
            local = value;
        }

        return ((int)local);
    }

    /// <summary>
    /// Uses the same caching scheme, but the default is true when no default is given.
    /// </summary>
    public static bool GetSetBoolProperty(ref bool? local, string playerPrefKey, bool? value, bool defaultValue = true)
    {
        if(value == null)
        {
            if(local == null)
            {
                local = GetBool(playerPrefKey, defaultValue);
            }
        }
        else
        {
            SetBool(playerPrefKey, (bool)value);
            local = value;
        }

        return ((bool)local);
    }

    /// <summary>
    /// A null value is always treated as a read, so null can never be stored through this helper.
    /// </summary>
    public static string GetSetStringProperty(ref string local, string playerPrefKey, string value, string defaultValue = "")
    {
        if(value == null)
        {
            if(local == null)
            {
                local = GetString(playerPrefKey, defaultValue);
            }
        }
        else
        {
            SetString(playerPrefKey, value);
            local = value;
        }

        return local;
    }

    public static DateTime GetSetDateTimeProperty(ref DateTime? local, string playerPrefKey, DateTime? value, DateTime? defaultValue = null)
    {
        // A null default becomes SystemHelper.minDateTime, and a given default is clamped into
        // SystemHelper's range. Only the default is clamped; a written value is stored as given.
        if(defaultValue == null)
        {
            defaultValue = SystemHelper.minDateTime;
        }
        else
        {
            defaultValue  = SystemHelper.Clamp((DateTime)defaultValue);
        }
        
        if(value == null)
        {
            if(local == null)
            {
                local = GetDateTime(playerPrefKey, (DateTime)defaultValue);
            }
        }
        else
        {
            SetDateTime(playerPrefKey, (DateTime)value);
            local = value;
        }

        return (DateTime)local;
    }
#endregion
}
