/*
 * Binds the options UI controls to PlayerPrefsObject. Handlers pass each control's value on, and
 * Awake loads the stored graphics flags into the toggles and the listener volume into the slider.
 * ToggleQualityGraphics switches all four graphics flags at once, then refreshes the toggles and
 * the localized HIGH/LOW label.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class OptionsPanel : MonoBehaviour
{
    public Slider volumeSlider;
    public Toggle fogToggle;
    public Toggle shadowsToggle;
    public Toggle mipmapsToggle;
    public Toggle fxToggle;
    public Text graphicsQualityToggleTooltip;
    public Text otherGraphicsQualityToggleTooltip;

    virtual protected void Awake()
    {
        UpdateQualityGraphicsToggles();
        UpdateGraphicsQualityToggleTooltip();
        volumeSlider.value = AudioListener.volume;
    }

    virtual public void OnVolumeSliderChangeValue(float value)
    {
        // The value is clamped to 0..1, so 1.3 becomes 1.
        PlayerPrefsObject.volume(Mathf.Clamp01(value));
    }
    
    virtual public void SetFog(bool value)
    {
        PlayerPrefsObject.enableFog(value);
    }
    
    virtual public void SetShadows(bool value)
    {
        PlayerPrefsObject.enableShadows(value);
    }
    
    virtual public void SetMipmaps(bool value)
    {
        PlayerPrefsObject.enableMipmaps(value);
    }
    
    virtual public void SetFX(bool value)
    {
        PlayerPrefsObject.enableFX(value);
    }
    
    /// <summary>
    /// The int is cast to the enum by number, so the UI option order must match the enum order.
    /// </summary>
    virtual public void SetSteeringMode(int steeringMode)
    {
        PlayerPrefsObject.steeringMode((VehicleETCInput.SteeringMode)steeringMode);
    }
    
    /// <summary>
    /// Only the toggle that turns on writes a value, and the off event from the other unit toggle
    /// is ignored. Here 0 stands for km/h and 1 for mph.
    /// </summary>
    virtual public void KmhUnitToggle(bool isOn)
    {
        if (isOn)
        {
            PlayerPrefsObject.unit(0);
        }
    }
    
    virtual public void MPHUnitToggle(bool isOn)
    {
        if (isOn)
        {
            PlayerPrefsObject.unit(1);
        }
    }
    
    virtual public void Show()
    {
        // Moving the panel to the last sibling draws it over the other UI under the same parent.
        gameObject.transform.SetAsLastSibling();
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }
    
    virtual public void Close()
    {
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// The mipmap flag alone decides the current level. For example, fog on with mipmaps off counts
    /// as low, and flipping it turns all four flags on.
    /// </summary>
    virtual public void ToggleQualityGraphics()
    {
        // graphics quality: high
        if (PlayerPrefsObject.enableMipmaps())
        {
            PlayerPrefsObject.enableFog(false);
            PlayerPrefsObject.enableShadows(false);
            PlayerPrefsObject.enableFX(false);
            PlayerPrefsObject.enableMipmaps(false);
        }
        // graphics quality: low
        else
        {
            PlayerPrefsObject.enableFog(true);
            PlayerPrefsObject.enableShadows(true);
            PlayerPrefsObject.enableFX(true);
            PlayerPrefsObject.enableMipmaps(true);
        }

        UpdateQualityGraphicsToggles();
        UpdateGraphicsQualityToggleTooltip();

        
    }
    
    void UpdateQualityGraphicsToggles()
    {      
        fogToggle.isOn = PlayerPrefsObject.enableFog();
        shadowsToggle.isOn = PlayerPrefsObject.enableShadows();
        mipmapsToggle.isOn = PlayerPrefsObject.enableMipmaps();
        fxToggle.isOn = PlayerPrefsObject.enableFX();
    }
    
    public void UpdateGraphicsQualityToggleTooltip()
    {
        if (PlayerPrefsObject.enableMipmaps())
        {
            graphicsQualityToggleTooltip.text = LocalizationHelper.GetTermTranslation("HIGH", I2.Loc.Localize.TermModification.ToTitle);
        }
        else
        {
            graphicsQualityToggleTooltip.text = LocalizationHelper.GetTermTranslation("LOW", I2.Loc.Localize.TermModification.ToTitle);
        }
        
        // The second label is optional, and Unity's null check skips it when it is not assigned.
        if (otherGraphicsQualityToggleTooltip)
        {
            otherGraphicsQualityToggleTooltip.text = graphicsQualityToggleTooltip.text;
        }
    }
}
