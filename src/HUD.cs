/*
 * Drives one UI element of the driving HUD from the player car and the Gameplay object. The Type
 * field picks what the element shows, and UpdateType picks when it refreshes. Awake caches either
 * an Image or a Text, depending on the Type. OnEnable or Update then call DoUpdate according to
 * the refresh mode. DoUpdate fetches the player car from Gameplay when first needed, then writes
 * text, colour, fill or visibility for the chosen Type, keeping blink state in blinkTime between
 * calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    /// <summary>
    /// Entries with no case in DoUpdate, and the statistics entries that share an empty case, leave
    /// the element unchanged.
    /// </summary>
    public enum Type
    {
        Gear,
        RPM,
        Speed,
        ElapsedTime,
        TotalDistance,
        AverangeSpeed,
        AllowedMaxSpeed,
        RPMGauge,
        GameplayMaxSpeedImage,
        GameplayMaxSpeedText,
        GameplayMaxText,
        GameplayPoliceCap,
        AllowedSpeedTotalDistance,
        AllowedSpeedElapsedTime,
        NotAllowedSpeedTotalDistance,
        NotAllowedSpeedElapsedTime,
        ChaseTotalDistance,
        ChaseElapsedTime,
        ChaseCounts,

        GameplayStats,

        SpeedUnit,
        FastestEscape,
        LongerChase,
        CurrentChaseElapsedTime,
        CurrentChaseDistance,
        EscapesCount,
    }

    public enum UpdateType
    {
        Update,
        OnEnable,
        Interval,
    }

    /// <summary>
    /// Seconds between refreshes, read only when updateType is Interval.
    /// </summary>
    public float updateInterval = 10f;

    /// <summary>
    /// Must be assigned, since DoUpdate dereferences it before any null check; it supplies the
    /// player car, unit factors and chase state.
    /// </summary>
    public Gameplay gameplay;

    public Type type = Type.Gear;

    public UpdateType updateType = UpdateType.Update;

    public string localizationKey = string.Empty;

    private Car playerCar;

    private Text text;
    private Image image;

    /// <summary>
    /// Timer passed by reference to CommonHelper.Blink and kept across frames, so a blink continues
    /// from where the previous call left it.
    /// </summary>
    private float blinkTime;

    private string alternateText;

    private bool policeCapBlue;

    /// <summary>
    /// nextUpdate starts at zero, so an Interval element refreshes on the first frame where
    /// Time.time is above zero, then waits a full period.
    /// </summary>
    private float nextUpdate;
    private float randomOffsetTime;

    void Awake()
    {
        // The three image types need an Image on the same GameObject, and every other type needs a
        // Text, because DoUpdate writes to the cached component without checking it.
        switch (type)
        {
            case Type.RPMGauge:
            case Type.GameplayMaxSpeedImage:
            case Type.GameplayPoliceCap:
                image = GetComponent<Image>();
                break;
            case Type.GameplayMaxSpeedText:
            case Type.GameplayMaxText:
            default: text = GetComponent<Text>(); break;
        }

        // The offset is drawn once per instance, so each element keeps a fixed period. With
        // updateInterval 10, the period lies between 10 and 12.5 seconds, which spreads out
        // elements that were enabled together.
        if (updateType == UpdateType.Interval)
            randomOffsetTime = RandomHelper.Range(0f, updateInterval * 0.25f);
    }

    void OnEnable()
    {
        if (updateType == UpdateType.OnEnable)
            DoUpdate();
    }

    void Update()
    {
        if (updateType == UpdateType.Update)
            DoUpdate();
        else if (updateType == UpdateType.Interval)
        {
            if (Time.time > nextUpdate)
            {
                DoUpdate();
                nextUpdate = Time.time + updateInterval + randomOffsetTime;
            }
        }
    }

    void DoUpdate()
    {
        // The car is cached once found; while Gameplay has none, the whole update is skipped and
        // retried on the next call.
        if (playerCar == null)
        {
            playerCar = gameplay.playerCar;
            if (playerCar == null)
                return;
        }

        switch (type)
        {
            case Type.Gear:
                // Negative gears display as R, and "{0:0}" rounds, so gear 2 shows "2".
                if (playerCar.currentGear >= 0f)
                    text.text = string.Format("{0:0}", playerCar.currentGear);
                else text.text = "R";
                break;
            case Type.RPM: text.text = string.Format("{0:0}", playerCar.engineRPM); break;
            // Speed is held in m/s, converted with ms2kmh, then scaled by unitSpeedFactor; the
            // format rounds, so 27.6 after scaling shows 28.
            case Type.Speed: text.text = string.Format("{0:0}", playerCar.speed * MathHelper.ms2kmh * gameplay.unitSpeedFactor); break;
            case Type.ElapsedTime: text.text = string.Format("{0}", CommonHelper.GetFormattedTimeInHours(gameplay.elapsedTime, false)); break;
            case Type.TotalDistance: text.text = string.Format("{0:0.0} {1}", gameplay.totalDistance * MathHelper.m2Km * gameplay.unitLengthFactor, gameplay.unitLengthLabel); break;
            case Type.AllowedMaxSpeed: text.text = string.Format("{0:0} {1}", gameplay.defaultAllowedMaxSpeed * MathHelper.ms2kmh * gameplay.unitSpeedFactor, gameplay.unitSpeedLabel); break;
            // Fill is the RPM fraction clamped to 0..1: 6000 of 8000 gives 0.75, and anything
            // above the maximum stays at 1.
            case Type.RPMGauge: image.fillAmount = Mathf.Clamp01(playerCar.engineRPM / playerCar.maxEngineRPM); break;
            case Type.AllowedSpeedTotalDistance:
            case Type.AllowedSpeedElapsedTime:
            case Type.NotAllowedSpeedTotalDistance:
            case Type.NotAllowedSpeedElapsedTime:
            case Type.ChaseTotalDistance:
            case Type.ChaseElapsedTime:
                break;
            case Type.GameplayMaxSpeedImage:
                // Alpha is written only when it differs, and every state other than Regular hides
                // the image.
                if (gameplay.thiefModeState == Gameplay.ThiefModeState.Regular)
                {
                    if (image.color.a != 1f)
                        image.color = image.color.SetAlpha(1f);
                }
                else
                    if (image.color.a != 0f)
                        image.color = image.color.SetAlpha(0f);

                break;
            case Type.GameplayMaxSpeedText:
                text.text = string.Format("{0:0}", gameplay.defaultAllowedMaxSpeed * MathHelper.ms2kmh * gameplay.unitSpeedFactor);
                // The colour test compares raw m/s values before unit conversion, so it gives the
                // same result for any display unit.
                text.color = playerCar.speed > gameplay.defaultAllowedMaxSpeed ? ColorHelper.HexToColor("C65D5AFF") : ColorHelper.HexToColor("4F5D73FF");
                if (gameplay.thiefModeState == Gameplay.ThiefModeState.Regular)
                {
                    // While infringing outside the post-chase restore, Blink drives visibility;
                    // otherwise the text is forced visible so a blink never leaves it hidden.
                    // States other than Regular and Chase keep the current visibility.
                    if (!gameplay.restoringAfterChase && gameplay.isInInfregement)
                        CommonHelper.Blink(text, 0.5f, gameplay.remainingToReachAllowedMaxSpeedNormalized, ref blinkTime);
                    else if (!text.enabled)
                        text.enabled = true;
                }
                else if (gameplay.thiefModeState == Gameplay.ThiefModeState.Chase)
                {
                    if (text.enabled)
                        text.enabled = false;
                }
                break;
            case Type.GameplayMaxText:
                // Same colour and visibility rules as GameplayMaxSpeedText, but the label's text
                // is left as it is.
                text.color = playerCar.speed > gameplay.defaultAllowedMaxSpeed ? ColorHelper.HexToColor("C65D5AFF") : ColorHelper.HexToColor("4F5D73FF");
                if (gameplay.thiefModeState == Gameplay.ThiefModeState.Regular)
                {
                    if (!gameplay.restoringAfterChase && gameplay.isInInfregement)
                        CommonHelper.Blink(text, 0.5f, gameplay.remainingToReachAllowedMaxSpeedNormalized, ref blinkTime);
                    else if (!text.enabled)
                        text.enabled = true;
                }
                else if (gameplay.thiefModeState == Gameplay.ThiefModeState.Chase)
                {
                    if (text.enabled)
                        text.enabled = false;
                }
                break;
            case Type.GameplayPoliceCap:
                if (gameplay.thiefModeState == Gameplay.ThiefModeState.Regular)
                {
                    if (image.enabled)
                        image.enabled = false;
                }
                else if (gameplay.thiefModeState == Gameplay.ThiefModeState.Chase)
                {
                    // policeCapBlue flips only when Blink returns true.
                    var blinkToggled = false;

                    // Fill is reset to full on every Chase call, so only the escaping branch shows
                    // a partial bar.
                    image.fillAmount = 1f;

                    // While escaping the cap is shown without blinking, so blinkToggled stays
                    // false and policeCapBlue does not flip; catching passes 0.1 instead of 0.25
                    // to Blink.
                    if (gameplay.isEscaping)
                    {
                        if (!image.enabled)
                            image.enabled = true;
                        image.fillAmount = gameplay.remainingToEscapeNormalized;
                    }
                    else if (gameplay.isCatching)
                        blinkToggled = CommonHelper.Blink(image, 1f, 0.1f, ref blinkTime);
                    else
                        blinkToggled = CommonHelper.Blink(image, 1f, 0.25f, ref blinkTime);

                    if (blinkToggled)
                        this.policeCapBlue = !this.policeCapBlue;
                }
                break;
            case Type.SpeedUnit: text.text = gameplay.unitSpeedLabel; break;
            case Type.CurrentChaseElapsedTime: text.text = string.Format("{0}", CommonHelper.GetFormattedTimeInMinutes(gameplay.currentChaseElapsedTime)); break;
            default:
                break;
        }
    }
}
