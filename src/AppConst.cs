/// <summary>
/// Constants shared by the scenes: the game modes, the city scene name and the garage request
/// that the garage reads when it opens.
/// </summary>
public static class AppConst
{
    /// <summary>
    /// Cops is the police side as chosen from the garage: it offers only police cars as gifts.
    /// </summary>
    public enum GameMode
    {
        None,
        Challenge,
        Thief,
        Police,
        Multiplayer,
        CarTest,
        Cops
    }

    /// <summary>
    /// The city, loaded additively on top of GameScene.
    /// </summary>
    public const string citySceneName = "CityScene";

    /// <summary>
    /// What the next garage opening is for. Never null: a default request opens the normal garage.
    /// </summary>
    public static GarageScene garageScene = new GarageScene();

    /// <summary>
    /// Players only meet players of the same game version.
    /// </summary>
    public static string GetPhotonGameVersionSettings()
    {
        return "1.0";
    }
}
