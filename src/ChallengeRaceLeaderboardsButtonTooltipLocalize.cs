/*
 * Keeps a UI Text showing the translated "CHALLENGE_RACE" term in title case with this button's
 * number filled in. It refreshes on enable and again each time the localization event fires.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

[RequireComponent(typeof(Text))]
public class ChallengeRaceLeaderboardsButtonTooltipLocalize : MonoBehaviour
{
    public int number;
    Text text;

    void OnEnable()
    {
        LocalizationManager.OnLocalizeEvent += OnLocalizeEvent;
        OnLocalizeEvent();
    }

    void OnDisable()
    {
        LocalizationManager.OnLocalizeEvent -= OnLocalizeEvent;
    }

    void OnLocalizeEvent()
    {
        if (!text) text = GetComponent<Text>();
        // "D2" pads the number to two digits, so 7 becomes "07" while 12 stays "12".
        text.text = LocalizationHelper.GetTermTranslation("CHALLENGE_RACE", Localize.TermModification.ToTitle, number.ToString("D2"));
    }
}
