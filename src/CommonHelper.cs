using System;
using System.Collections;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

public static class CommonHelper
{
    private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };

    /// <summary>
    /// Coroutine that waits time seconds of game time, then runs action.
    /// </summary>
    public static IEnumerator SetTimeout(Action action, float time)
    {
        yield return new WaitForSeconds(time);
        action();
    }

    /// <summary>
    /// Public fields and properties; enums as numbers.
    /// </summary>
    public static string JSONSerialize<T>(T value)
    {
        return JsonSerializer.Serialize(value, jsonOptions);
    }

    public static T JSONDeserialize<T>(string json)
    {
        return JsonSerializer.Deserialize<T>(json, jsonOptions);
    }

    /// <summary>
    /// "mm:ss.fff", e.g. 83.5 gives "01:23.500". Times past 99:59.999, such as the float.MaxValue
    /// that stands for no record, show as 99:59.999.
    /// </summary>
    public static string GetFormattedTimeInMinutes(this float time)
    {
        int ms = Mathf.RoundToInt(Mathf.Clamp(time, 0f, 5999.999f) * 1000f);
        return string.Format("{0:00}:{1:00}.{2:000}", ms / 60000, ms / 1000 % 60, ms % 1000);
    }

    /// <summary>
    /// "hh:mm:ss", or "hh:mm:ss.fff" with milliseconds; hours are not limited to a day.
    /// </summary>
    public static string GetFormattedTimeInHours(float time, bool milliseconds)
    {
        long ms = (long)Math.Round(Math.Max(time, 0f) * 1000.0);
        string result = string.Format("{0:00}:{1:00}:{2:00}", ms / 3600000, ms / 60000 % 60, ms / 1000 % 60);
        return milliseconds ? string.Format("{0}.{1:000}", result, ms % 1000) : result;
    }

    /// <summary>
    /// Switches the graphic on or off once every duration × rate seconds, measured from the last
    /// switch kept in blinkTime; returns true on the frames it switches. A shrinking rate blinks
    /// faster.
    /// </summary>
    public static bool Blink(Graphic graphic, float duration, float rate, ref float blinkTime)
    {
        if (Time.time - blinkTime < duration * rate)
        {
            return false;
        }
        blinkTime = Time.time;
        graphic.enabled = !graphic.enabled;
        return true;
    }
}
