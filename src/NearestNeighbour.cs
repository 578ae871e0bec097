using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A nearest neighbour search over a k-d tree, enumerated nearest first. Distances are those of
/// the distance function (squared for SquareEuclideanDistanceFunction), and so are the limits: at
/// most iMaxPointsReturned points, none farther than fThreshold (negative: no limit) and none
/// nearer than fMinDistance. Nodes are opened nearest box first, so only what is needed is read.
/// </summary>
public class NearestNeighbour<T> : IEnumerator<T>, IEnumerable<T>
{
    private readonly KDNode<T> pRoot;
    private readonly float[] tSearchPoint;
    private readonly DistanceFunctions kDistanceFunction;
    private readonly int iMaxPointsReturned;
    private readonly float fThreshold;
    private readonly float fMinDistance;

    private readonly PriorityQueue<KDNode<T>, float> pPendingNodes = new PriorityQueue<KDNode<T>, float>();
    private readonly PriorityQueue<T, float> pPendingPoints = new PriorityQueue<T, float>();
    private int iPointsReturned;

    public T Current { get; private set; }

    object IEnumerator.Current { get { return Current; } }

    public NearestNeighbour(KDNode<T> pRoot, float[] tSearchPoint, DistanceFunctions kDistanceFunction, int iMaxPointsReturned, float fThreshold, float fMinDistance = -1)
    {
        this.pRoot = pRoot;
        this.tSearchPoint = tSearchPoint;
        this.kDistanceFunction = kDistanceFunction;
        this.iMaxPointsReturned = iMaxPointsReturned;
        this.fThreshold = fThreshold;
        this.fMinDistance = fMinDistance;
        Reset();
    }

    public bool MoveNext()
    {
        if (iPointsReturned >= iMaxPointsReturned)
        {
            return false;
        }
        while (true)
        {
            T point;
            float pointDistance, nodeDistance;
            KDNode<T> node;
            bool hasPoint = pPendingPoints.TryPeek(out point, out pointDistance);
            bool hasNode = pPendingNodes.TryPeek(out node, out nodeDistance);

            // The nearest pending point is final once no unopened box can hold a nearer one.
            if (hasPoint && (!hasNode || pointDistance <= nodeDistance))
            {
                pPendingPoints.Dequeue();
                Current = point;
                iPointsReturned++;
                return true;
            }
            if (!hasNode)
            {
                return false;
            }

            pPendingNodes.Dequeue();
            if (node.tPoints != null)
            {
                for (int i = 0; i < node.tPoints.Count; i++)
                {
                    float distance = kDistanceFunction.Distance(tSearchPoint, node.tPoints[i]);
                    if (InRange(distance) && distance >= fMinDistance)
                    {
                        pPendingPoints.Enqueue(node.tData[i], distance);
                    }
                }
            }
            else
            {
                AddNode(node.pLeft);
                AddNode(node.pRight);
            }
        }
    }

    public void Reset()
    {
        pPendingNodes.Clear();
        pPendingPoints.Clear();
        iPointsReturned = 0;
        AddNode(pRoot);
    }

    public void Dispose()
    {
    }

    public IEnumerator<T> GetEnumerator()
    {
        return this;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this;
    }

    private void AddNode(KDNode<T> node)
    {
        if (node.tMinBound == null)
        {
            return;
        }
        float distance = kDistanceFunction.DistanceToRectangle(tSearchPoint, node.tMinBound, node.tMaxBound);
        if (InRange(distance))
        {
            pPendingNodes.Enqueue(node, distance);
        }
    }

    private bool InRange(float distance)
    {
        return fThreshold < 0f || distance <= fThreshold;
    }
}
