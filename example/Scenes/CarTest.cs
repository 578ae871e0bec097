// Car test's part of the game scene: the text of the end splash.
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void GameCarTest(Gameplay gameplay)
    {
        Ui<Text>(gameplay.carTestEndSplashScreen.transform, "CarTestEndText").text = "Test drive over";
    }
}
