// Police mode's part of the game scene: the main spline the thief roams (the ring road round the
// four blocks, its control points facing along the loop) and the texts of the two splash screens.
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void GamePolice(Gameplay gameplay)
    {
        gameplay.mainSpline = new GameObject("MainSpline").AddComponent<CurvySpline>();
        gameplay.mainSpline.Closed = true;
        var points = new[] { new Vector3(-120, 0, -120), new Vector3(-120, 0, 0), new Vector3(-120, 0, 120), new Vector3(0, 0, 120),
            new Vector3(120, 0, 120), new Vector3(120, 0, 0), new Vector3(120, 0, -120), new Vector3(0, 0, -120) };
        for (int i = 0; i < points.Length; i++)
        {
            Transform cp = Host.Child(gameplay.mainSpline.transform, "CP" + i, typeof(CurvySplineSegment)).transform;
            cp.position = points[i];
            cp.rotation = Quaternion.LookRotation(points[(i + 1) % points.Length] - points[i]);
        }
        Ui<Text>(gameplay.thiefCatchedSplashScreen.transform, "ThiefCatchedText").text = "Thief caught!";
        Ui<Text>(gameplay.thiefEscapedSplashScreen.transform, "ThiefEscapedText").text = "The thief escaped";
    }
}
