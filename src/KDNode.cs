using System.Collections.Generic;

/// <summary>
/// A node of a bucketed k-d tree. A leaf keeps up to bucket capacity points with their values;
/// one more splits it in two at the middle of its widest dimension. Every node keeps the bounding
/// box of the points under it, which the search uses to skip far nodes.
/// </summary>
public class KDNode<T>
{
    internal readonly int iDimensions;
    internal readonly int iBucketCapacity;

    /// <summary>
    /// Null once the node has split.
    /// </summary>
    internal List<float[]> tPoints = new List<float[]>();
    internal List<T> tData = new List<T>();

    internal KDNode<T> pLeft;
    internal KDNode<T> pRight;
    internal int iSplitDimension;
    internal float fSplitValue;

    /// <summary>
    /// Null while the node is empty.
    /// </summary>
    internal float[] tMinBound;
    internal float[] tMaxBound;

    public KDNode(int iDimensions, int iBucketCapacity)
    {
        this.iDimensions = iDimensions;
        this.iBucketCapacity = iBucketCapacity;
    }

    /// <summary>
    /// tPoint must have iDimensions values; the tree keeps the array itself.
    /// </summary>
    public void AddPoint(float[] tPoint, T kValue)
    {
        KDNode<T> node = this;
        node.ExtendBounds(tPoint);
        while (node.tPoints == null)
        {
            node = tPoint[node.iSplitDimension] <= node.fSplitValue ? node.pLeft : node.pRight;
            node.ExtendBounds(tPoint);
        }
        node.tPoints.Add(tPoint);
        node.tData.Add(kValue);
        if (node.tPoints.Count > node.iBucketCapacity)
        {
            node.Split();
        }
    }

    /// <summary>
    /// The points nearest to tSearchPoint, nearest first: at most iMaxReturned of them, none
    /// farther than fDistance (a negative fDistance sets no limit).
    /// </summary>
    public NearestNeighbour<T> NearestNeighbors(float[] tSearchPoint, DistanceFunctions kDistanceFunction, int iMaxReturned, float fDistance)
    {
        return new NearestNeighbour<T>(this, tSearchPoint, kDistanceFunction, iMaxReturned, fDistance);
    }

    private void ExtendBounds(float[] tPoint)
    {
        if (tMinBound == null)
        {
            tMinBound = (float[])tPoint.Clone();
            tMaxBound = (float[])tPoint.Clone();
            return;
        }
        for (int i = 0; i < iDimensions; i++)
        {
            if (tPoint[i] < tMinBound[i]) tMinBound[i] = tPoint[i];
            if (tPoint[i] > tMaxBound[i]) tMaxBound[i] = tPoint[i];
        }
    }

    /// <summary>
    /// A bucket whose points cannot be parted (all equal in every dimension) just grows.
    /// </summary>
    private void Split()
    {
        int dimension = 0;
        for (int i = 1; i < iDimensions; i++)
        {
            if (tMaxBound[i] - tMinBound[i] > tMaxBound[dimension] - tMinBound[dimension])
            {
                dimension = i;
            }
        }
        float split = (tMinBound[dimension] + tMaxBound[dimension]) * 0.5f;

        int left = tPoints.FindAll(p => p[dimension] <= split).Count;
        if (left == 0 || left == tPoints.Count)
        {
            return;
        }

        iSplitDimension = dimension;
        fSplitValue = split;
        pLeft = new KDNode<T>(iDimensions, iBucketCapacity);
        pRight = new KDNode<T>(iDimensions, iBucketCapacity);
        for (int i = 0; i < tPoints.Count; i++)
        {
            (tPoints[i][dimension] <= split ? pLeft : pRight).AddPoint(tPoints[i], tData[i]);
        }
        tPoints = null;
        tData = null;
    }
}
