using UnityEngine.SceneManagement;

/// <summary>
/// A request to open the garage: Garage reads it from AppConst.garageScene when its scene starts.
/// </summary>
public class GarageScene
{
    public const string sceneName = "GarageScene";

    public Garage.GarageMode garageMode = Garage.GarageMode.Normal;

    /// <summary>
    /// True shows Play, which starts gameMode with the chosen car; false shows Select.
    /// </summary>
    public bool play;
    public AppConst.GameMode gameMode = AppConst.GameMode.None;

    /// <summary>
    /// Opens on the next car that can be won by a rewarded video.
    /// </summary>
    public bool toGift;

    /// <summary>
    /// Back from a car test: opens on selectedCarSetting.
    /// </summary>
    public bool fromTestCar;
    public GameSettings.CarGameSetting selectedCarSetting;

    /// <summary>
    /// single opens the garage on its own; otherwise it is added under the current scene, where it
    /// only shows a car behind that scene's screens.
    /// </summary>
    public void LoadSceneAsync(bool single)
    {
        AppConst.garageScene = this;
        SceneManager.LoadSceneAsync(sceneName, single ? LoadSceneMode.Single : LoadSceneMode.Additive);
    }
}
