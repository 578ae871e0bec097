// The menu scene: the Bootstrapper first, then the menu's buttons and localized texts, the options and the languages panels.
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static partial void Menu()
    {
        new GameObject("Bootstrapper", typeof(Bootstrapper));
        // The culture follows the language; MenuParameters gives the texts' global parameters.
        Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(AutoChangeCultureInfo), typeof(MenuParameters)).transform;
        Transform menu = Host.Child(canvas, "MenuPanel").transform;
        Host.Child(menu, "Credits", typeof(CreditsText));
        Host.Child(menu, "LeaderboardButton", typeof(LeaderboardButton));
        Host.Child(menu, "HelpButton", typeof(MenuHelpButton));
        Host.Child(menu, "HelpTooltip", typeof(MenuTooltip), typeof(Localize)).GetComponent<Localize>().mTerm = "HELP";
        Host.Child(menu, "GiftAmount", typeof(FormatNumber)).GetComponent<FormatNumber>().number = 1000;
        var title = Host.Child(menu, "Title", typeof(Text), typeof(Localize), typeof(LocalizationParamsManager));
        title.GetComponent<Localize>().mTerm = "WELCOME";
        title.GetComponent<LocalizationParamsManager>().SetParameterValue("PLAYER", "Driver", false);
        Host.Child(menu, "Wallet", typeof(Text), typeof(LocalizedLabel)).GetComponent<LocalizedLabel>().label = "WALLET";
        Button raceBoard = MenuButton(menu, "ChallengeRaceLeaderboardsButton");
        raceBoard.onClick.AddListener(() => LeaderboardsHelper.GameServicesTryShowLeaderboards_ChallengeRaceBestLap(0));
        Host.Child(raceBoard.transform, "Tooltip", typeof(ChallengeRaceLeaderboardsButtonTooltipLocalize)).GetComponent<ChallengeRaceLeaderboardsButtonTooltipLocalize>().number = 1;

        // Options: the panel's controls by field name, each wired to its handler as the scene does.
        var options = Host.Fill(Host.Child(canvas, "OptionsPanel").AddComponent<OptionsPanel>());
        options.volumeSlider.onValueChanged.AddListener(options.OnVolumeSliderChangeValue);
        options.fogToggle.onValueChanged.AddListener(options.SetFog);
        options.shadowsToggle.onValueChanged.AddListener(options.SetShadows);
        options.mipmapsToggle.onValueChanged.AddListener(options.SetMipmaps);
        options.fxToggle.onValueChanged.AddListener(options.SetFX);
        MenuButton(options.transform, "QualityButton").onClick.AddListener(options.ToggleQualityGraphics);
        LocalizationManager.OnLocalizeEvent += options.UpdateGraphicsQualityToggleTooltip;
        // Units: one dropdown standing for the two unit toggles, each handler told whether its unit is on;
        // it and the steering dropdown start at the saved value.
        var units = Host.Child(options.transform, "UnitDropdown", typeof(Dropdown), typeof(LocalizeDropdown)).GetComponent<Dropdown>();
        var unitTerms = new List<string> { "KMH", "MPH" };
        units.GetComponent<LocalizeDropdown>()._Terms.AddRange(unitTerms);
        units.AddOptions(unitTerms);
        units.value = PlayerPrefsObject.unit();
        units.onValueChanged.AddListener(i => { options.KmhUnitToggle(i == 0); options.MPHUnitToggle(i == 1); });
        var steering = Host.Child(options.transform, "SteeringDropdown", typeof(LocalizationDropdownOptions)).GetComponent<Dropdown>();
        steering.GetComponent<LocalizationDropdownOptions>().modifier = Localize.TermModification.ToUpperFirst;
        steering.AddOptions(new List<string> { "TOUCH", "TILT" });
        steering.value = (int)PlayerPrefsObject.steeringMode();
        steering.onValueChanged.AddListener(options.SetSteeringMode);
        MenuButton(options.transform, "CloseOptionsButton").onClick.AddListener(options.Close);
        MenuButton(menu, "OptionsButton").onClick.AddListener(options.Show);
        options.gameObject.SetActive(false);

        // Languages: a toggle per language of the table, in one group, the dropdown of all languages, and on the menu a button per language.
        GameObject languages = Host.Child(canvas, "LanguagesPanel", typeof(LanguageSelector), typeof(ToggleGroup));
        foreach (string name in LocalizationManager.GetAllLanguages())
        {
            var set = Host.Child(languages.transform, name, typeof(SetLanguage), typeof(Toggle)).GetComponent<SetLanguage>();
            set._Language = name;
            set.GetComponent<Toggle>().group = languages.GetComponent<ToggleGroup>();
            set.GetComponent<Toggle>().onValueChanged.AddListener(on => { if (on) set.ApplyLanguage(); });
        }
        Host.Child(languages.transform, "LanguageDropdown", typeof(Dropdown), typeof(SetLanguageDropdown));
        foreach (string name in LocalizationManager.GetAllLanguages())
        {
            var set = Host.Child(menu, name + "Button", typeof(Button), typeof(SetLanguage)).GetComponent<SetLanguage>();
            set._Language = name;
            set.GetComponent<Button>().onClick.AddListener(set.ApplyLanguage);
        }
        MenuButton(languages.transform, "CloseLanguagesButton").onClick.AddListener(() => languages.SetActive(false));
        MenuButton(menu, "LanguagesButton").onClick.AddListener(() => languages.SetActive(true));
        languages.SetActive(false);
    }

    static Button MenuButton(Transform parent, string name) { return Host.Child(parent, name, typeof(Button)).GetComponent<Button>(); }
}

// A menu label showing a LocalizedString, read again on each language change.
public class LocalizedLabel : MonoBehaviour
{
    public LocalizedString label;
    void OnEnable() { LocalizationManager.OnLocalizeEvent += Show; Show(); }
    void OnDisable() { LocalizationManager.OnLocalizeEvent -= Show; }
    void Show() { GetComponent<Text>().text = label; }
}

// The menu's global parameters: the credits, in the process culture, and the coin's name.
public class MenuParameters : RegisterGlobalParameters
{
    public override string GetParameterValue(string name)
    {
        if (name == "CREDITS") return PlayerPrefsObject.credits().ToString("N0");
        return name == "COIN" ? ScriptLocalization.Get("GOLD_COIN") : null;
    }
}
