/*
 * Shows the saved credits in its Text, formatted for the app's culture. It re-renders on each
 * localization event so separators follow a language change.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

[RequireComponent(typeof(Text))]
public class CreditsText : MonoBehaviour
{
    Text txt;

    public string text
    {
        set
        {
            txt.text = value;
        }

        get
        {
            return txt.text;
        }
    }

    void Awake()
    {
        txt = GetComponent<Text>();
    }

    void OnDestroy()
    {
        // This matches the subscription made in Start, so a destroyed object is not called on a
        // later language change.
        LocalizationManager.OnLocalizeEvent -= OnLocalize;
    }

    void Start()
    {
        LocalizationManager.OnLocalizeEvent += OnLocalize;
        UpdateCredits();
    }

    public void UpdateCredits()
    {
        if (txt == null) txt = GetComponent<Text>();
        // "N0" adds group separators and no decimals, e.g. 1234567 becomes "1,234,567" under an
        // English culture.
        txt.text = PlayerPrefsObject.credits().ToString("N0", LocalizationHelper.cultureInfo);
    }

    void OnLocalize()
    {
        UpdateCredits();
    }
}
