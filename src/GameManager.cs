/*
 * Runs the in-race pause menu, the exit path and some graphics settings. Awake applies the saved
 * mipmap, fog, FX and shadow choices, and Start hides the pause panel and loads the driving-aid
 * sliders and percent labels from player prefs. Pause freezes time and mutes audio; in multiplayer
 * it also tells gameplay and starts a 15-second auto-resume that Resume or Exit cancel. Exit loads
 * the menu, or the garage in car test mode, and then shows a skippable ad.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using EVP;

public class GameManager : MonoBehaviour
{
    public Gameplay gameplay;

    [Header("Pause Panel")]
    [Space(5)]
    public GameObject pausePanel;
    public Slider tractionControlSlider;
    public Slider brakeAssistSlider;
    public Slider steeringLimitSlider;
    public Slider steeringAssistSlider;
    public Text tractionControlValueText;
    public Text brakeAssistValueText;
    public Text steeringLimitValueText;
    public Text steeringAssistValueText;

    [Header("Atlas Texture")]
    [Space(5)]
    public Material atlasMaterial;
    public Texture2D mipmapsAtlasTexture;
    public Texture2D noMipmapsAtlasTexture;

    Coroutine pauseRoutine;

    void Awake()
    {
        SetMipmaps(PlayerPrefsObject.enableMipmaps());
        SetFog(PlayerPrefsObject.enableFog());
        SetFX(PlayerPrefsObject.enableFX());
        SetShadows(PlayerPrefsObject.enableShadows());
    }

    void Start()
    {
        pausePanel.SetActive(false);
        InitAidsControls();
    }

    public void Resume()
    {
        // Aids are reapplied to the player car before the panel closes, then the saved volume and
        // normal time scale come back.
        gameplay.SetPlayerCarAids();
        pausePanel.SetActive(false);
        AudioListener.volume = PlayerPrefsObject.volume();
        Time.timeScale = 1f;
        if (gameplay.gameMode == AppConst.GameMode.Multiplayer)
        {
            gameplay.OnPaused(false);
            // Clearing the handle lets a later Pause start a fresh 15-second timer.
            if (pauseRoutine != null)
            {
                StopCoroutine(pauseRoutine);
                pauseRoutine = null;
            }
        }
    }

    public void Pause()
    {
        AppManager.RefreshNow();
        AudioListener.volume = 0f;
        // A time scale of 0 stops scaled time and physics, which is why AutoResume waits in real
        // time.
        Time.timeScale = 0f;
        if (gameplay.gameMode == AppConst.GameMode.Multiplayer)
        {
            gameplay.OnPaused(true);
        }
        pausePanel.SetActive(true);
        // As the last sibling, the pause panel draws on top of the other UI.
        pausePanel.transform.SetAsLastSibling();
        if (gameplay.gameMode == AppConst.GameMode.Multiplayer)
        {
            // Only multiplayer pauses expire on their own.
            pauseRoutine = StartCoroutine(AutoResume());
        }
    }

    IEnumerator AutoResume()
    {
        // WaitForSeconds would never finish while timeScale is 0, so real time is used.
        yield return new WaitForSecondsRealtime(15f);
        Resume();
    }

    public void Exit()
    {
        gameplay.SetPlayerCarAids();
        pausePanel.SetActive(false);
        if (gameplay.gameMode != AppConst.GameMode.CarTest)
        {
            if (gameplay.gameMode != AppConst.GameMode.Multiplayer)
            {
                MenuScene.LoadSceneAsync();
            }
            else
            {
                if (pauseRoutine != null)
                {
                    StopCoroutine(pauseRoutine);
                    pauseRoutine = null;
                }
                MenuScene.LoadSceneAsync(true);
            }
        }
        else
        {
            // Car test mode returns to a new garage scene flagged fromTestCar, carrying the tested
            // car's setting.
            AppConst.garageScene = new GarageScene();
            AppConst.garageScene.fromTestCar = true;
            AppConst.garageScene.selectedCarSetting = gameplay.playerCar.gameSetting;
            AppConst.garageScene.LoadSceneAsync(true);
        }
        AdManager.ShowSkippableVideo();
    }

    public void SetFog(bool value)
    {
        AppSettingsHelper.fog = value;
    }

    public void SetShadows(bool value)
    {
        AppSettingsHelper.SetShadows(value, LightShadows.Hard);
    }

    void SetMipmaps(bool value)
    {
        // If either texture is missing, nothing changes. For example, value true while the
        // material shows the no-mipmap texture unloads that texture and assigns the mipmap one; if
        // it already matches, nothing is reloaded.
        if (mipmapsAtlasTexture == null || noMipmapsAtlasTexture == null) return;
        Texture2D tex = mipmapsAtlasTexture;
        bool reload = false;
        if (value && atlasMaterial.mainTexture != mipmapsAtlasTexture)
        {
            tex = mipmapsAtlasTexture;
            reload = true;
        }
        else if (!value && atlasMaterial.mainTexture != noMipmapsAtlasTexture)
        {
            tex = noMipmapsAtlasTexture;
            reload = true;
        }
        if (reload)
        {
            Resources.UnloadAsset(atlasMaterial.mainTexture);
            atlasMaterial.mainTexture = tex;
        }
    }

    void SetFX(bool value)
    {
        // This only reaches vehicles already active in the scene when it runs.
        VehicleController[] vehicles = FindObjectsOfType<VehicleController>();
        foreach (VehicleController veh in vehicles)
        {
            VehicleControllerHelper.SetGroundMaterialManager(veh, value);
        }
    }

    public void CancelConnection()
    {
        // Connected, connecting or initializing states are disconnected, and the other states are
        // left alone. In every case Exit runs afterwards.
        switch (PhotonNetwork.connectionState)
        {
            case ConnectionState.Connected:
            case ConnectionState.Connecting:
            case ConnectionState.InitializingApplication:
                PhotonNetwork.Disconnect();
                break;
            case ConnectionState.Disconnected:
            case ConnectionState.Disconnecting:
                break;
        }
        Exit();
    }

    public void SwitchMapPanel()
    {
        // Flips the saved map flag and uses the returned value to show or hide the map panel.
        bool mapEnabled = PlayerPrefsObject.enableMap(!PlayerPrefsObject.enableMap());
        GameObjectHelper.Activate(gameplay.mapPanel, mapEnabled);
    }

    public void SwitchGaugePanel()
    {
        bool gaugeEnabled = PlayerPrefsObject.enableGauge(!PlayerPrefsObject.enableGauge());
        GameObjectHelper.Activate(gameplay.gaugePanel, gaugeEnabled);
    }

    /// <summary>
    /// Slider callbacks store the new aid value and refresh its percent label.
    /// </summary>
    public void TractionControl(float value)
    {
        PlayerPrefsObject.tractionControl(value);
        SetAidValue(value, tractionControlValueText);
    }

    public void BrakeAssist(float value)
    {
        PlayerPrefsObject.brakeAssist(value);
        SetAidValue(value, brakeAssistValueText);
    }

    public void SteeringLimit(float value)
    {
        PlayerPrefsObject.steeringLimit(value);
        SetAidValue(value, steeringLimitValueText);
    }

    public void SteeringAssist(float value)
    {
        PlayerPrefsObject.steeringAssist(value);
        SetAidValue(value, steeringAssistValueText);
    }

    public void RestoreDefaultTractionControl()
    {
        // The default is stored (0.86 here, 0.9, 0.6 and 0.5 in the others), and the returned
        // value moves the slider.
        tractionControlSlider.value = PlayerPrefsObject.tractionControl(0.86f);
        SetAidValue(PlayerPrefsObject.tractionControl(), tractionControlValueText);
    }

    public void RestoreDefaultBrakeAssist()
    {
        brakeAssistSlider.value = PlayerPrefsObject.brakeAssist(0.9f);
        SetAidValue(PlayerPrefsObject.brakeAssist(), brakeAssistValueText);
    }

    public void RestoreDefaultSteeringLimit()
    {
        steeringLimitSlider.value = PlayerPrefsObject.steeringLimit(0.6f);
        SetAidValue(PlayerPrefsObject.steeringLimit(), steeringLimitValueText);
    }

    public void RestoreDefaultSteeringAssist()
    {
        steeringAssistSlider.value = PlayerPrefsObject.steeringAssist(0.5f);
        SetAidValue(PlayerPrefsObject.steeringAssist(), steeringAssistValueText);
    }

    void SetAidValue(float value, Text text)
    {
        // Converts to a whole percent by truncation, e.g. 0.869 gives 86.
        text.text = ((int)(value * 100f)).ToString("N0", LocalizationHelper.cultureInfo);
    }

    void InitAidsControls()
    {
        // Slider positions are set first, and the labels are then written from the same saved
        // values.
        tractionControlSlider.value = PlayerPrefsObject.tractionControl();
        brakeAssistSlider.value = PlayerPrefsObject.brakeAssist();
        steeringLimitSlider.value = PlayerPrefsObject.steeringLimit();
        steeringAssistSlider.value = PlayerPrefsObject.steeringAssist();
        SetAidValue(PlayerPrefsObject.tractionControl(), tractionControlValueText);
        SetAidValue(PlayerPrefsObject.brakeAssist(), brakeAssistValueText);
        SetAidValue(PlayerPrefsObject.steeringLimit(), steeringLimitValueText);
        SetAidValue(PlayerPrefsObject.steeringAssist(), steeringAssistValueText);
    }
}
