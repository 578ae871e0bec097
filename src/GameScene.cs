using UnityEngine.SceneManagement;

/// <summary>
/// Opens the gameplay scene. The mode and the car to test are kept here for Gameplay to read when
/// the scene starts.
/// </summary>
public static class GameScene
{
    public const string sceneName = "GameScene";

    public static AppConst.GameMode gameMode = AppConst.GameMode.None;

    /// <summary>
    /// The car driven in CarTest mode; null in the other modes.
    /// </summary>
    public static GameSettings.CarGameSetting testCarSetting;

    public static void LoadSceneAsync(AppConst.GameMode mode)
    {
        LoadSceneAsync(mode, null);
    }

    public static void LoadSceneAsync(AppConst.GameMode mode, GameSettings.CarGameSetting carSetting)
    {
        gameMode = mode;
        testCarSetting = carSetting;
        SceneManager.LoadSceneAsync(sceneName);
    }
}
