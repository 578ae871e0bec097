/// <summary>
/// The distance a k-d tree search measures with: between two points, and from a point to the
/// nearest point of a box, which must never be more than the distance to any point inside it.
/// </summary>
public interface DistanceFunctions
{
    float Distance(float[] p1, float[] p2);
    float DistanceToRectangle(float[] point, float[] min, float[] max);
}
