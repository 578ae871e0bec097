using UnityEngine;

public static class MathHelper
{
    public enum Unit
    {
        Kmh,
        MPH
    }

    public const float km2m = 1000f;
    public const float m2Km = 0.001f;
    /// <summary>
    /// m/s to km/h: 22.22 m/s is 80 km/h.
    /// </summary>
    public const float ms2kmh = 3.6f;
    public const float kmh2mph = 0.621371f;
    public const float km2mi = 0.621371f;

    public const string abbreviation_Kmh = "km/h";
    public const string abbreviation_MPH = "mph";
    public const string abbreviation_Km = "km";
    public const string abbreviation_mi = "mi";

    public static bool IsZero(Vector3 v)
    {
        return v == Vector3.zero;
    }

    /// <summary>
    /// Rounded percentage of part in total: 1 of 3 gives 33. A total of 0 gives 0.
    /// </summary>
    public static int PercentToInt(int part, int total)
    {
        if (total == 0)
        {
            return 0;
        }
        return Mathf.RoundToInt(part * 100f / total);
    }

    /// <summary>
    /// Angle in degrees from one direction to the other around the up axis, -180 to 180:
    /// positive turns right (clockwise seen from above).
    /// </summary>
    public static float SignedAngle(Vector3 from, Vector3 to)
    {
        from.y = to.y = 0f;
        float angle = Vector3.Angle(from, to);
        return Vector3.Dot(Vector3.Cross(from, to), Vector3.up) < 0f ? -angle : angle;
    }

    /// <summary>
    /// The angle as a fraction of maxAngle, -1 to 1: with 90, an angle of 45 gives 0.5. The angle
    /// is first brought into -180 to 180.
    /// </summary>
    public static float NormalizeAngle(float angle, float maxAngle)
    {
        return Mathf.Clamp(Mathf.DeltaAngle(0f, angle) / maxAngle, -1f, 1f);
    }

    /// <summary>
    /// The turn of a path at its first inner corner: the signed angle between the first and second
    /// legs, with distance the length of the first leg. A path with no inner corner gives 0 and
    /// its length. ignoreY measures on the ground plane.
    /// </summary>
    public static float CurveAngle(Vector3[] corners, out float distance, bool ignoreY)
    {
        distance = 0f;
        if (corners.Length < 2)
        {
            return 0f;
        }
        Vector3 leg = Leg(corners, 0, ignoreY);
        distance = leg.magnitude;
        if (corners.Length < 3)
        {
            return 0f;
        }
        return SignedAngle(leg, Leg(corners, 1, ignoreY));
    }

    /// <summary>
    /// The signed angle from forward to the path's next corner, with distance the length to that
    /// corner; 0 for a path of fewer than two points.
    /// </summary>
    public static float NextCornerAngle(Vector3[] corners, Vector3 forward, out float distance, bool ignoreY)
    {
        distance = 0f;
        if (corners.Length < 2)
        {
            return 0f;
        }
        Vector3 leg = Leg(corners, 0, ignoreY);
        distance = leg.magnitude;
        if (ignoreY)
        {
            forward.y = 0f;
        }
        return SignedAngle(forward, leg);
    }

    private static Vector3 Leg(Vector3[] corners, int i, bool ignoreY)
    {
        Vector3 leg = corners[i + 1] - corners[i];
        if (ignoreY)
        {
            leg.y = 0f;
        }
        return leg;
    }
}
