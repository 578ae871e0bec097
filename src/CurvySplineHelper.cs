using FluffyUnderware.Curvy;

public static class CurvySplineHelper
{
    /// <summary>
    /// Any of the spline's control points, each as likely; uses the shared random sequence.
    /// </summary>
    public static CurvySplineSegment RandomControlPoint(CurvySpline spline)
    {
        return spline.ControlPoints[RandomHelper.Range(0, spline.ControlPoints.Count)];
    }
}
