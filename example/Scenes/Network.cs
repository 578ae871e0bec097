// Multiplayer's part of the game scene: the connection and left-room labels and the button that
// hands the car to the network test AI (which drives the main spline of the police part).
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void GameMultiplayer(Gameplay gameplay)
    {
        gameplay.connectionLoadingPanel.labelText.text = "Connecting...";
        Ui<Text>(gameplay.onLeftRoomSplashScreen.transform, "LeftRoomText").text = "You left the room";
        if (GameScene.gameMode == AppConst.GameMode.Multiplayer)
            GameButton(gameplay.onLeftRoomSplashScreen.transform.parent, "SwitchTestNetworkButton", gameplay.SwitchTestNetwork);
    }
}
