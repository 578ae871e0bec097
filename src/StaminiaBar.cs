using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The thief's stamina, 0 to 1, shown as the fill of bar.
/// </summary>
public class StaminiaBar : MonoBehaviour
{
    public Image bar;

    public float value
    {
        get { return bar.fillAmount; }
        set { bar.fillAmount = Mathf.Clamp01(value); }
    }
}
