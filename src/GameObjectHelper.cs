using FluffyUnderware.Curvy;
using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

public static class GameObjectHelper
{
    /// <summary>
    /// Shows or hides the component's object. A missing or destroyed component is ignored.
    /// </summary>
    public static void Activate(this Component component, bool value)
    {
        if (component != null)
        {
            Activate(component.gameObject, value);
        }
    }

    /// <summary>
    /// A toggle is switched on or off, not shown or hidden (LanguageSelector unchecks each one).
    /// </summary>
    public static void Activate(this Toggle toggle, bool value)
    {
        toggle.isOn = value;
    }

    /// <summary>
    /// SetActive is only called when the state changes.
    /// </summary>
    public static void Activate(this GameObject gameObject, bool value)
    {
        if (gameObject != null && gameObject.activeSelf != value)
        {
            gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// "AppManager(Clone)" becomes "AppManager".
    /// </summary>
    public static void RemoveCloneInName(Object obj)
    {
        obj.name = obj.name.Replace("(Clone)", string.Empty).Trim();
    }

    /// <summary>
    /// A prefab belongs to no scene; an instantiated object always does.
    /// </summary>
    public static bool IsPrefab(Component component)
    {
        return !component.gameObject.scene.IsValid();
    }

    /// <summary>
    /// A world position in the spline's local space, where the spline's points are measured.
    /// </summary>
    public static Vector3 ToLocalPosition(CurvySpline spline, Vector3 position)
    {
        return spline.transform.InverseTransformPoint(position);
    }

    public static RectTransform rectTransform(this Component component)
    {
        return component.transform as RectTransform;
    }
}
