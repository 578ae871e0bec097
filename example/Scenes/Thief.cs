// Thief mode's part of the game scene: two patrol circuits (round a north-east and a south-west
// block, control points facing along the loop), barricades across the four streets off the centre,
// the texts of the catching and escaping panels and the speed limit sign. The city's blocks are the buildings.
using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void GameThief(Gameplay gameplay)
    {
        gameplay.patrolCircuits = new[]
        {
            Circuit("PatrolCircuit0", new Vector3(0, 0, 0), new Vector3(0, 0, 120), new Vector3(120, 0, 120), new Vector3(120, 0, 0)),
            Circuit("PatrolCircuit1", new Vector3(0, 0, 0), new Vector3(0, 0, -120), new Vector3(-120, 0, -120), new Vector3(-120, 0, 0)),
        };

        // A barricade's own collider is its area; its blocks (solid) stand only when it is shown.
        Transform barricades = new GameObject("Barricades").transform;
        gameplay.barricades = new Barricade[4];
        for (int i = 0; i < 4; i++)
        {
            var barricade = Host.Child(barricades, "Barricade" + i, typeof(BoxCollider), typeof(Barricade));
            barricade.transform.rotation = Quaternion.Euler(0, 90 * i, 0);
            barricade.transform.position = barricade.transform.forward * 60f;
            var area = barricade.GetComponent<BoxCollider>();
            area.isTrigger = true;
            area.size = new Vector3(60, 4, 8);
            Host.Child(barricade.transform, "Blocks", typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(60, 1.5f, 1);
            gameplay.barricades[i] = barricade.GetComponent<Barricade>();
        }

        Ui<Text>(gameplay.catchingPanel.transform, "CatchingText").text = "Caught by the police!";
        Ui<Text>(gameplay.escapingPanel.transform, "EscapingText").text = "You escaped!";

        Transform sign = gameplay.allowedMaxSpeedPanel;
        Hud(sign, "MaxSpeedSign", HUD.Type.GameplayMaxSpeedImage, gameplay, typeof(Image));
        Hud(sign, "MaxText", HUD.Type.GameplayMaxText, gameplay).GetComponent<Text>().text = "MAX";
        Hud(sign, "MaxSpeedText", HUD.Type.GameplayMaxSpeedText, gameplay);
        Hud(sign, "PoliceCap", HUD.Type.GameplayPoliceCap, gameplay, typeof(Image));
    }

    static CurvySpline Circuit(string name, params Vector3[] points)
    {
        var spline = new GameObject(name).AddComponent<CurvySpline>();
        spline.Closed = true;
        for (int i = 0; i < points.Length; i++)
        {
            Transform cp = Host.Child(spline.transform, "CP" + i, typeof(CurvySplineSegment)).transform;
            cp.position = points[i];
            cp.rotation = Quaternion.LookRotation(points[(i + 1) % points.Length] - points[i]);
        }
        return spline;
    }
}
