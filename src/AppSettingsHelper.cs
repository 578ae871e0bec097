/*
 * Exposes Unity's Application values and the RenderSettings fog flag as static properties, and
 * adds a helper that switches shadows on or off for every Light found in the scene.
 */
using UnityEngine;

public static class AppSettingsHelper {
    
    public static string productName {
    	get {
            return Application.productName;
        }
    }
    public static string identifier {
    	get {
            return Application.identifier;
        }
    }
    public static string version {
        get {
            return Application.version;
        }
    }

    
    public static bool fog {
        get {
            return RenderSettings.fog;
        }
        set {
            RenderSettings.fog = value;
        }
    }

    /// <summary>
    /// Only lights present when this runs are changed, so lights created later keep their own
    /// setting. false sets None, and true applies lightShadows, which is Hard by default.
    /// </summary>
    public static void SetShadows(bool value, LightShadows lightShadows = LightShadows.Hard) {

        var lights = GameObject.FindObjectsOfType<Light>();


        foreach (var light in lights) {
            light.shadows = !value ? LightShadows.None : lightShadows;
        }

    }
}
