// Stand-in for the Curvy spline package's CurvySpline: a piecewise linear path through its control
// points (CurvySplineSegment children, in child order), in the spline's local space. A TF (track
// fraction, 0..1) gives each segment an equal share, as the callers' per-segment stepping expects.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
	public class CurvySpline : MonoBehaviour
	{
		public bool Closed;

		public List<CurvySplineSegment> ControlPoints
		{
			get
			{
				var points = new List<CurvySplineSegment>();
				for (int i = 0; i < transform.childCount; i++)
				{
					var cp = transform.GetChild(i).GetComponent<CurvySplineSegment>();
					if (cp != null) points.Add(cp);
				}
				return points;
			}
		}

		public int ControlPointCount { get { return ControlPoints.Count; } }
		public bool IsInitialized { get { return ControlPointCount > 1; } }

		/// <summary>The control points' local positions, the first repeated at the end when closed.</summary>
		Vector3[] Points()
		{
			var cps = ControlPoints;
			var pts = new List<Vector3>();
			foreach (var cp in cps) pts.Add(transform.InverseTransformPoint(cp.transform.position));
			if (Closed && pts.Count > 1) pts.Add(pts[0]);
			return pts.ToArray();
		}

		float[] Distances()
		{
			Vector3[] p = Points();
			float[] d = new float[Mathf.Max(p.Length, 1)];
			for (int i = 1; i < p.Length; i++) d[i] = d[i - 1] + Vector3.Distance(p[i - 1], p[i]);
			return d;
		}

		float Wrap(float tf) { return Closed ? Mathf.Repeat(tf, 1f) : Mathf.Clamp01(tf); }

		void Locate(float tf, int segments, out int seg, out float f)
		{
			float s = Wrap(tf) * segments;
			seg = Mathf.Min((int)s, segments - 1);
			f = s - seg;
		}

		/// <summary>Local position at tf.</summary>
		public Vector3 Interpolate(float tf)
		{
			Vector3[] p = Points();
			if (p.Length < 2) return p.Length == 1 ? p[0] : Vector3.zero;
			Locate(tf, p.Length - 1, out int seg, out float f);
			return Vector3.Lerp(p[seg], p[seg + 1], f);
		}

		/// <summary>Local direction of travel at tf (normalized).</summary>
		public Vector3 GetTangent(float tf)
		{
			Vector3[] p = Points();
			if (p.Length < 2) return Vector3.forward;
			Locate(tf, p.Length - 1, out int seg, out float f);
			return (p[seg + 1] - p[seg]).normalized;
		}

		public float GetNearestPointTF(Vector3 localPosition)
		{
			Vector3 nearest;
			return GetNearestPointTF(localPosition, out nearest);
		}

		/// <summary>TF of the point of the spline nearest to localPosition, and that point.</summary>
		public float GetNearestPointTF(Vector3 localPosition, out Vector3 nearest)
		{
			Vector3[] p = Points();
			nearest = p.Length > 0 ? p[0] : Vector3.zero;
			if (p.Length < 2) return 0f;
			float best = float.MaxValue, bestTF = 0f;
			int segments = p.Length - 1;
			for (int i = 0; i < segments; i++)
			{
				Vector3 ab = p[i + 1] - p[i];
				float f = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(localPosition - p[i], ab) / ab.sqrMagnitude) : 0f;
				Vector3 q = p[i] + ab * f;
				float d = (localPosition - q).sqrMagnitude;
				if (d < best) { best = d; bestTF = (i + f) / segments; nearest = q; }
			}
			return bestTF;
		}

		/// <summary>Distance along the spline from its start to tf.</summary>
		public float TFToDistance(float tf)
		{
			float[] d = Distances();
			if (d.Length < 2) return 0f;
			Locate(tf, d.Length - 1, out int seg, out float f);
			return Mathf.Lerp(d[seg], d[seg + 1], f);
		}

		public float DistanceToTF(float distance)
		{
			float[] d = Distances();
			float length = d[d.Length - 1];
			if (d.Length < 2 || length <= 0f) return 0f;
			distance = Closed ? Mathf.Repeat(distance, length) : Mathf.Clamp(distance, 0f, length);
			int seg = 0;
			while (seg < d.Length - 2 && d[seg + 1] < distance) seg++;
			float segLength = d[seg + 1] - d[seg];
			return (seg + (segLength > 0f ? (distance - d[seg]) / segLength : 0f)) / (d.Length - 1);
		}
	}
}
