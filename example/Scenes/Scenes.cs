// The scene builders: the engine's part of each scene, written in code.
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene(MenuScene.sceneName, s => Menu());
        Engine.RegisterScene(GarageScene.sceneName, s => Garage());
        Engine.RegisterScene(GameScene.sceneName, s => Game());
        Engine.RegisterScene(AppConst.citySceneName, s => City());
        RegisterRaceTracks();
    }

    static partial void Menu();
    static partial void Garage();
    static partial void Game();
    static partial void City();
    static partial void RegisterRaceTracks();

    // Each mode's part of the game scene and the city, in that mode's own file; Game() and City()
    // call them after making the common part.
    static partial void GameThief(Gameplay gameplay);
    static partial void GamePolice(Gameplay gameplay);
    static partial void GameCarTest(Gameplay gameplay);
    static partial void GameChallenge(Gameplay gameplay);
    static partial void GameMultiplayer(Gameplay gameplay);
    static partial void CityThief(Gameplay gameplay);
    static partial void CityPolice(Gameplay gameplay);
    static partial void CityChallenge(Gameplay gameplay);
}
