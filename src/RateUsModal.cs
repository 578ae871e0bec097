using UnityEngine;

/// <summary>
/// The dialog asking the player to rate the game.
/// </summary>
public class RateUsModal : MonoBehaviour
{
    public void Close()
    {
        GameObjectHelper.Activate(this, false);
    }
}
