/// <summary>
/// Type of distance function which is a amount faster than the regular euclidean distance.
/// The result is NOT true the euclidean distance because it is not rooted.
/// The number of nearest neighbors returned are still as same as when using the Euclidean distance.
/// </summary>
public class SquareEuclideanDistanceFunction : DistanceFunctions
{
    public SquareEuclideanDistanceFunction() { }

    #region DistanceFunctions interface implementation
    /// <summary>
    /// Loops over p1's length, so p2 must be at least as long. Example: (0,0) to (3,4) gives 25,
    /// not 5.
    /// </summary>
    public float Distance(float[] p1, float[] p2)
    {
        float dist = 0;
        for (int i = 0; i < p1.Length; ++i)
        {
            float d = p1[i] - p2[i];
            dist += d * d;
        }

        return dist;

    }
    /// <summary>
    /// Squared distance from point to the nearest point of the box. Axes where the point lies
    /// within [min, max] add nothing, so a point inside gives 0.
    /// </summary>
    public float DistanceToRectangle(float[] point, float[] min, float[] max)
    {
        float dist = 0f;
        float d = 0f;

        for (int i = 0; i < point.Length; ++i)
        {
            d = 0f;
            if (point[i] > max[i])
            {
                d = point[i] - max[i];
            }
            else if (point[i] < min[i])
            {
                // Negative here, but squaring below removes the sign.
                d = point[i] - min[i];
            }
            dist += d * d;
        }
        return dist;
    }
    #endregion
}
