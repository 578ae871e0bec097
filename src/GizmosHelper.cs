using UnityEngine;

/// <summary>
/// Shapes drawn from Gizmos lines, in the current Gizmos colour.
/// </summary>
public static class GizmosHelper
{
    private const int segments = 32;

    /// <summary>
    /// A flat circle on the ground plane.
    /// </summary>
    public static void DrawCircle(Vector3 center, float radius)
    {
        DrawCircle(center, Vector3.up, radius);
    }

    public static void DrawCircle(Vector3 center, Vector3 normal, float radius)
    {
        normal.Normalize();
        Vector3 u = Vector3.Cross(normal, Mathf.Abs(normal.y) < 0.99f ? Vector3.up : Vector3.right).normalized;
        Vector3 v = Vector3.Cross(normal, u);
        Vector3 last = center + u * radius;
        for (int i = 1; i <= segments; i++)
        {
            float a = i * 2f * Mathf.PI / segments;
            Vector3 next = center + (u * Mathf.Cos(a) + v * Mathf.Sin(a)) * radius;
            Gizmos.DrawLine(last, next);
            last = next;
        }
    }

    /// <summary>
    /// Text labels exist only in the editor's scene view; outside it there is nothing to draw.
    /// </summary>
    public static void DrawLabel(Vector3 position, string text)
    {
    }

    /// <summary>
    /// An arrow head with its tip at position, pointing along direction, capSize long.
    /// </summary>
    public static void DrawArrowCap(Vector3 position, Vector3 direction, float capSize)
    {
        if (direction == Vector3.zero)
        {
            return;
        }
        Vector3 back = position - direction.normalized * capSize;
        Quaternion rotation = Quaternion.LookRotation(direction);
        float side = capSize * 0.5f;
        Gizmos.DrawLine(position, back + rotation * Vector3.right * side);
        Gizmos.DrawLine(position, back - rotation * Vector3.right * side);
        Gizmos.DrawLine(position, back + rotation * Vector3.up * side);
        Gizmos.DrawLine(position, back - rotation * Vector3.up * side);
    }

    /// <summary>
    /// An arc on the ground plane from the direction from, turning angle degrees (positive to the
    /// right). Not wire also draws the two radii that close the sector.
    /// </summary>
    public static void DrawArc(Vector3 center, Vector3 from, float angle, float radius, bool wire)
    {
        Vector3 start = from.normalized * radius;
        Vector3 last = center + start;
        for (int i = 1; i <= segments; i++)
        {
            Vector3 next = center + Quaternion.AngleAxis(angle * i / segments, Vector3.up) * start;
            Gizmos.DrawLine(last, next);
            last = next;
        }
        if (!wire)
        {
            Gizmos.DrawLine(center, center + start);
            Gizmos.DrawLine(center, last);
        }
    }
}
