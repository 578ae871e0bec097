/*
 * Parses hex colour strings into Colors, and returns a Color with its alpha replaced.
 */
using System.Globalization;
using UnityEngine;

public static class ColorHelper
{
    /// <summary>
    /// "RRGGBBAA", or "RRGGBB" for an opaque colour; e.g. "C65D5AFF".
    /// </summary>
    public static Color HexToColor(string hex)
    {
        float r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
        float g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
        float b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
        // Only the seventh and eighth characters are read as alpha; anything beyond is ignored,
        // and fewer than eight means opaque.
        float a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
        return new Color(r, g, b, a);
    }

    public static Color SetAlpha(this Color color, float alpha)
    {
        // Color is a struct, so only the returned copy changes; the caller's colour keeps its
        // alpha.
        color.a = alpha;
        return color;
    }
}
