/*
 * Unrelated static helpers for strings, enums, Android device info and dates. The date part holds
 * a fixed minimum and maximum; Clamp uses them, and PlayerPrefsHelper uses them for DateTime
 * defaults.
 */
using System.Linq;
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class SystemHelper
{
    /// <summary>
    /// Builds a new AndroidJavaObject on every read and releases it after the call.
    /// </summary>
    public static string deviceId
    {
        get{
            using (AndroidJavaObject telephonyManager = new AndroidJavaObject("android.telephony.TelephonyManager"))
            return telephonyManager.Call<string>("getDeviceId");
        }
    }
    public static T[] GetValues<T>()
    {
        // Enum.GetValues returns an untyped Array that is cast to T. T must be an enum type, or
        // GetValues throws ArgumentException.
        return System.Enum.GetValues(typeof(T)).Cast<T>().ToArray();
    }
    
    public static string Truncate(this string value, int maxLength, string endings = "...")
    {
        if (string.IsNullOrEmpty(value))
            return value;

        // The endings are added beyond maxLength: "abcdef" with maxLength 3 gives "abc...", which
        // is 6 long.
        return value.Length > maxLength ? value.Substring(0, maxLength) + endings : value;
    }

    public static bool IsNullOrEmpty(this string value)
    {
        return string.IsNullOrEmpty(value);
    }

    public static string RemoveBlanks(this string value, string separator = "_")
    {
        if (string.IsNullOrEmpty(value))
            return value;

        // Only space characters are replaced; tabs and other whitespace stay.
        return value.Replace(" ", separator);
    }        

    public static System.DateTime UnixTimeStampToDateTime( double unixTimeStamp )
    {
        // The input is read as milliseconds since minDateTime, not seconds: 1500 gives 1.5 s past
        // it. The result's Kind is Unspecified.
        System.DateTime dateTime = minDateTime;
        dateTime = dateTime.AddMilliseconds(unixTimeStamp);        
        return dateTime;
    }

    #region DateTime Helpers
    public static DateTime minDateTime{ get{ return _minDateTime; } }
    private static DateTime _minDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);

    public static DateTime maxDateTime{ get{ return _maxDateTime; } }
    private static DateTime _maxDateTime  = new DateTime(2050, 1, 1, 0, 0, 0, 0);

    public static DateTime Clamp(System.DateTime value)
    {
        return Clamp(value, minDateTime, maxDateTime);
    }

    public static DateTime Clamp(System.DateTime value, System.DateTime min, System.DateTime max)
    {        
        // The bounds are inclusive, so a value equal to min or max is returned unchanged.
        if(value < min)
        {            
            value = min;
        }
        else if(value > max)
        {
            value = max;
        }
        return value;
    }
    #endregion

    public class Utf8StringWriter : StringWriter
    {
        public Utf8StringWriter(StringBuilder sb) : base(sb) {}
        public Utf8StringWriter() : base() {}
        /// <summary>
        /// Anything that asks this writer for its encoding sees UTF-8 instead of StringWriter's
        /// default UTF-16, though the text itself still goes into a StringBuilder.
        /// </summary>
        public override Encoding Encoding{ get{ return Encoding.UTF8; } }
    }
}
