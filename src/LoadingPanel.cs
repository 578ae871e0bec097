using UnityEngine;

/// <summary>
/// The loading overlay of the current scene. The component sits on an active object and shows or
/// hides its panel, so it is found even while the panel is hidden.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
    public GameObject panel;

    private static LoadingPanel instance;

    private static LoadingPanel current
    {
        get
        {
            // A panel destroyed with its scene compares equal to null, so the next scene's is found.
            if (instance == null)
            {
                instance = FindObjectOfType<LoadingPanel>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Does nothing in a scene without a loading panel.
    /// </summary>
    public static void Show()
    {
        if (current != null)
        {
            GameObjectHelper.Activate(current.panel, true);
        }
    }

    public static void Hide()
    {
        if (current != null)
        {
            GameObjectHelper.Activate(current.panel, false);
        }
    }
}
