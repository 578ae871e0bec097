// Stand-in for the Curvy spline package's CurvySplineSegment: a control point, the child of its spline.
using UnityEngine;

namespace FluffyUnderware.Curvy
{
	public class CurvySplineSegment : MonoBehaviour
	{
	}
}
