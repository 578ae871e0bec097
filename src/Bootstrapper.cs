/*
 * Calls AppManager.Init only for the first Bootstrapper to wake in a run, and resets time scale
 * and volume on every Awake.
 */
using UnityEngine;

public class Bootstrapper : MonoBehaviour
{
    private static bool initializedOnce = false;

    void Awake()
    {
        if (!initializedOnce)
        {
            initializedOnce = true;
            AppManager.Init();
        }
        Time.timeScale = 1;
        AudioListener.volume = Mathf.Clamp01(PlayerPrefsObject.volume());
    }


}
