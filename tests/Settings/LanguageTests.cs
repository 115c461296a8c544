/*
 * Checks the language picker in the settings panel, both right away and at the next start.
 * TranslatedTerms puts a term table in place before the player starts. Picking a language turns
 * its check sprite white and the others clear, sets ApplicationVariables.language, stores the name
 * in PlayerPrefs and switches the localisation manager. The home panel then shows that language's
 * terms, with English wherever a term has no translation. The second test stores both preference
 * keys a pick leaves behind, starts the player and sees French come back.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J207 choose the language, J208 re-localise texts; the chosen language at the next start.
public class LanguageTests : SettingsTest
{
    const string Picker = Panel + "/Language";

    /// <summary>
    /// The check sprite's colour shows the pick: white for the chosen language, clear for the
    /// others.
    /// </summary>
    Color Check(string language) { return Get<UISprite>(Picker + "/" + language + "/Check").color; }

    [Fact]
    public void PickingALanguageChecksItStoresItAndTheMenusShowItsTexts()
    {
        if (Isolated()) return;
        TranslatedTerms();
        StartSignedIn();
        OpenSettings();
        Assert.Equal(Color.white, Check("English"));
        Assert.Equal(Color.clear, Check("French"));

        Press(Picker + "/French");
        Assert.Equal(Color.clear, Check("English"));
        Assert.Equal(Color.white, Check("French"));
        Assert.Equal(ApplicationVariables.LanguageName.French, ApplicationVariables.use.language);
        Assert.Equal("French", PlayerPrefs.GetString("CA_Language"));
        // The localisation manager names the language with its region, while the program stores
        // the bare name.
        Assert.Equal("French (France)", I2.Loc.LocalizationManager.CurrentLanguage);

        // the home panel in French; a text without a French term stays English
        Press(Dock + "/Home", "wait 1");
        Assert.Equal("Bienvenue dans ObvoRa Med", Get<UILabel>(Home + "/Title").text);
        // This term has no French text, so the English one stays.
        Assert.Equal("Access user information and \nlicensing including purchasing", Get<UILabel>(Home + "/UserText").text);
        Assert.Equal("Version 4.1.1492", Get<UILabel>(Home + "/Version").text);

        OpenSettings();
        Press(Picker + "/Italian");
        Press(Dock + "/Home", "wait 1");
        Assert.Equal("Versione 4.1.1492", Get<UILabel>(Home + "/Version").text);
        // Italian has a term for the version line but none for the title, so the title falls back
        // to English.
        Assert.Equal("Welcome to ObvoRa Med", Get<UILabel>(Home + "/Title").text);
    }

    [Fact]
    public void TheLanguageChosenInAnEarlierRunComesBackAtTheStart()
    {
        if (Isolated()) return;
        TranslatedTerms();
        // what picking French left: the program's choice and the localisation package's own
        PlayerPrefs.SetString("CA_Language", "French");
        PlayerPrefs.SetString("I2 Language", "French (France)");
        StartSignedIn();

        Assert.Equal(ApplicationVariables.LanguageName.French, ApplicationVariables.use.language);
        Assert.Equal("Bienvenue dans ObvoRa Med", Get<UILabel>(Home + "/Title").text);
        OpenSettings();
        Assert.Equal(Color.white, Check("French"));
    }
}
