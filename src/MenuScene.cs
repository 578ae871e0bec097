using UnityEngine.SceneManagement;

/// <summary>
/// Opens the main menu.
/// </summary>
public static class MenuScene
{
    public const string sceneName = "MenuScene";

    /// <summary>
    /// disconnect closes the multiplayer connection before the menu loads.
    /// </summary>
    public static void LoadSceneAsync(bool disconnect = false)
    {
        LoadScene(true, disconnect);
    }

    /// <summary>
    /// async false loads the menu at once, replacing the current scene within this frame.
    /// </summary>
    public static void LoadScene(bool async, bool disconnect)
    {
        if (disconnect)
        {
            PhotonNetwork.Disconnect();
        }
        if (async)
        {
            SceneManager.LoadSceneAsync(sceneName);
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
