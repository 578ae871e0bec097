/// <summary>
/// Entry point of a k-d tree over float[] points. The constructors pass the dimension count and a
/// bucket capacity (24 unless given) to KDNode. Each NearestNeighbors overload builds a
/// NearestNeighbour over this tree, using SquareEuclideanDistanceFunction unless a distance
/// function is supplied, with fDistance defaulting to -1; only the third overload also passes
/// fFromDistance.
/// </summary>
public class KDTree<T> : KDNode<T>
{
		public KDTree(int iDimensions) : base(iDimensions, 24) {}
		public KDTree(int iDimensions, int iBucketCapacity) : base(iDimensions, iBucketCapacity) {}

		public NearestNeighbour<T> NearestNeighbors(float[] tSearchPoint, int iMaxReturned, float fDistance = -1)
		{
				DistanceFunctions kDistanceFunction = new SquareEuclideanDistanceFunction();
				return NearestNeighbors(tSearchPoint, kDistanceFunction, iMaxReturned, fDistance);
		}
		public new NearestNeighbour<T> NearestNeighbors(float[] tSearchPoint, DistanceFunctions kDistanceFunction, int iMaxReturned, float fDistance)
		{
				return new NearestNeighbour<T>(this, tSearchPoint, kDistanceFunction, iMaxReturned, fDistance);
		}
		public NearestNeighbour<T> NearestNeighbors(float[] tSearchPoint, float fFromDistance, int iMaxReturned, float fDistance = -1)
		{
				DistanceFunctions kDistanceFunction = new SquareEuclideanDistanceFunction();
				return new NearestNeighbour<T>(this, tSearchPoint, kDistanceFunction, iMaxReturned, fDistance, fFromDistance);
		}
}
