// Languages and options (issue 10), each from Host.Start on a fresh persistent data path.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LanguageTests : IDisposable
{
    // The menu's AutoChangeCultureInfo sets the process culture: each test gets it back.
    readonly CultureInfo culture = CultureInfo.CurrentCulture, uiCulture = CultureInfo.CurrentUICulture;
    /// <summary>
    /// xUnit builds a fresh instance for each test and disposes it afterwards, so the culture
    /// captured when the instance is built is put back after every test.
    /// </summary>
    public void Dispose() { CultureInfo.CurrentCulture = culture; CultureInfo.CurrentUICulture = uiCulture; }

    /// <summary>
    /// Each call gives a new empty temporary directory, so no saved settings carry over between
    /// tests; a test calls Host.Start again with the same path to check what was saved.
    /// </summary>
    static string NewPath() { return Directory.CreateTempSubdirectory("lang").FullName; }

    /// <summary>
    /// Carriage returns are stripped and a newline is appended to each expected line, so each
    /// expected text must end a line of the screen.
    /// </summary>
    static void Shows(params string[] lines)
    {
        string screen = Host.Screen();
        foreach (string line in lines) Assert.Contains(line + "\n", screen.Replace("\r", ""));
    }

    [Fact]
    public void Languages_ButtonsDropdownAndToggles_SwitchEveryText()
    {
        string path = NewPath();
        Host.Start(path);
        // 12345 is large enough to show the thousands separator: 12.345 under the Spanish culture,
        // 12,345 under the English one.
        PlayerPrefsObject.credits(12345);
        // The three results are joined so that one assertion requires each action to return empty
        // text; index 1 is why the second steering and unit options appear bracketed.
        Assert.Equal("", Host.Do("press OptionsButton") + Host.Do("set SteeringDropdown 1") + Host.Do("set UnitDropdown 1"));
        Host.Do("press LanguagesButton");
        Shows("toggle English: on", "toggle Spanish: off", "dropdown LanguageDropdown: [English], Spanish");

        // LanguageDropdown lists English then Spanish, so index 1 selects Spanish.
        Assert.Equal("", Host.Do("set LanguageDropdown 1"));
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        Assert.Equal("es", CultureInfo.CurrentCulture.Name);
        Shows("text Canvas/MenuPanel/Credits: 12.345",
            "text Canvas/MenuPanel/Title: Bienvenido, Driver",
            "text Canvas/MenuPanel/Wallet: saldo en moneda de oro: 12.345",
            "text Canvas/MenuPanel/HelpTooltip: Elige un modo, un coche o las opciones",
            "text Canvas/MenuPanel/ChallengeRaceLeaderboardsButton/Tooltip: Carrera Desafío 01",
            "text Canvas/OptionsPanel/graphicsQualityToggleTooltip: Alta",
            "dropdown SteeringDropdown: Pantalla táctil, [Inclinar el dispositivo]",
            "dropdown UnitDropdown: Kilómetros por hora, [Millas por hora]");

        // The language is switched three ways in turn: dropdown, EnglishButton, then the toggle
        // named Spanish.
        Assert.Equal("", Host.Do("press EnglishButton"));
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Shows("text Canvas/MenuPanel/Credits: 12,345", "text Canvas/MenuPanel/Title: Welcome, Driver",
            "dropdown SteeringDropdown: Touch screen, [Tilt the device]");

        Assert.Equal("", Host.Do("press Spanish"));
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        // Closing and reopening the panel checks that the toggles and the dropdown are refreshed
        // from the current language.
        Host.Do("press CloseLanguagesButton");
        Host.Do("press LanguagesButton");
        Shows("toggle English: off", "toggle Spanish: on", "dropdown LanguageDropdown: English, [Spanish]");

        // Kept for the next start, where numbers formatted once at start take the culture too.
        Host.Start(path);
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        Shows("text Canvas/MenuPanel/GiftAmount: 1.000", "text Canvas/MenuPanel/Title: Bienvenido, Driver");
    }

    [Fact]
    public void Options_VolumeGraphicsSteeringAndUnits_Saved()
    {
        string path = NewPath();
        Host.Start(path);
        Host.Do("press OptionsButton");
        Host.Do("set volumeSlider 0.4");
        Host.Do("press fogToggle");
        Host.Do("press shadowsToggle");
        Host.Do("set SteeringDropdown 1");
        Host.Do("set UnitDropdown 1");
        // Only fog and shadows were pressed, so they read false while mipmaps and FX keep true.
        Assert.Equal(new[] { false, false, true, true }, new[] { PlayerPrefsObject.enableFog(), PlayerPrefsObject.enableShadows(),
            PlayerPrefsObject.enableMipmaps(), PlayerPrefsObject.enableFX() });

        // The first press turns all four graphics toggles off and both tooltips read Low; the
        // second press turns them all back on.
        Host.Do("press QualityButton");
        Shows("toggle fogToggle: off", "toggle shadowsToggle: off", "toggle mipmapsToggle: off", "toggle fxToggle: off",
            "text Canvas/OptionsPanel/graphicsQualityToggleTooltip: Low", "text Canvas/OptionsPanel/otherGraphicsQualityToggleTooltip: Low");
        Host.Do("press QualityButton");
        Shows("toggle fogToggle: on", "toggle shadowsToggle: on", "toggle mipmapsToggle: on", "toggle fxToggle: on",
            "text Canvas/OptionsPanel/graphicsQualityToggleTooltip: High");
        // FX is turned off after the quality reset, so after restarting, fog should be on and FX
        // off.
        Host.Do("press fxToggle");

        Host.Start(path);
        Assert.Equal(0.4f, AudioListener.volume);
        Assert.Equal(VehicleETCInput.SteeringMode.Tilt, PlayerPrefsObject.steeringMode());
        Assert.Equal(1, PlayerPrefsObject.unit());
        Host.Do("press OptionsButton");
        Shows("slider volumeSlider: 0.4", "toggle fogToggle: on", "toggle fxToggle: off");
    }

    [Fact]
    public void TermModification_UpperUpperFirstTitle()
    {
        Host.Start(NewPath());
        Host.Do("press SpanishButton");
        Host.Do("press OptionsButton");
        // Option 0 reads "Pantalla táctil" in the assertions below, so the object found is the
        // steering dropdown.
        var steering = Object.FindObjectOfType<LocalizationDropdownOptions>();
        foreach (var (modifier, shown) in new[] { (Localize.TermModification.ToUpper, "PANTALLA TÁCTIL"),
            (Localize.TermModification.ToUpperFirst, "Pantalla táctil"), (Localize.TermModification.ToTitle, "Pantalla Táctil") })
        {
            steering.modifier = modifier;
            // The panel is closed and reopened so that the dropdown options are built again with
            // the new modifier.
            Host.Do("press CloseOptionsButton");
            Host.Do("press OptionsButton");
            Assert.Equal(shown, steering.GetComponent<Dropdown>().options[0].text);
        }
    }

    [Fact]
    public void UnknownLanguage_Refused()
    {
        Host.Start(NewPath());
        // The button is given a language that the languages list lacks.
        Object.FindObjectsOfType<SetLanguage>().First(s => s.name == "SpanishButton")._Language = "French";
        // The press still returns empty text, but the current language stays English, so the
        // refusal is silent.
        Assert.Equal("", Host.Do("press SpanishButton"));
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        Shows("text Canvas/MenuPanel/Title: Welcome, Driver");
    }

    [Fact]
    public void MissingParameter_LeftAsItIs()
    {
        Host.Start(NewPath());
        // PLAYER is known only to the title's own parameters, not to the global ones.
        LocalizedString welcome = "WELCOME";
        // The placeholder is left in braces because the global parameters have no PLAYER value.
        Assert.Equal("Welcome, {[PLAYER]}", (string)welcome);
    }
}
