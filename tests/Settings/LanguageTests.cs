/*
 * Checks the language picker in the settings. The helper builds one button per language, each
 * sending SetLanguageTo plus the language name to Settings_UpdateLanguageUI, which also holds the
 * three check sprites. The first test picks French and checks four results: the check marks, the
 * stored enum and player pref, I2 Localization's current language, and a translated term. The
 * second relabels localised texts through French, Italian and back to English. It shows that a
 * text with no term in the new language keeps its English wording.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J207 choose the language, J208 re-localise texts.
public class LanguageTests : SettingsTest
{
    /// <summary>
    /// Parent path of the picker; each language button and its Check sprite hang beneath it.
    /// </summary>
    const string Picker = "UI Root/Settings/Language";

    /// <summary>The settings' language list: a button per language (UIButtonMessage → SetLanguageToX) and its check mark.</summary>
    void LanguagePicker()
    {
        foreach (string language in new[] { "English", "French", "Italian" })
        {
            Add(Picker + "/" + language + "/Check", "UISprite");
            Button(Picker + "/" + language);
            // The button message targets the picker object itself, so a click on a language calls
            // the matching SetLanguageTo method there.
            Add(Picker + "/" + language, "UIButtonMessage", "target=#" + Picker, "functionName=SetLanguageTo" + language);
        }
        Add(Picker, "Settings_UpdateLanguageUI", "englishCheck=#" + Picker + "/English/Check:UISprite",
            "frenchCheck=#" + Picker + "/French/Check:UISprite", "italianCheck=#" + Picker + "/Italian/Check:UISprite");
    }

    /// <summary>
    /// A check mark shows as white when its language is chosen and as clear when it is not, as the
    /// asserts below expect.
    /// </summary>
    Color Check(string language) { return Get<UISprite>(Picker + "/" + language + "/Check").color; }

    [Fact]
    public void PickingFrenchChecksItStoresItAndSwitchesTheTermLanguage()
    {
        if (Isolated()) return;
        // The translated term table is written before Started, so it is in place when the player
        // starts.
        TranslatedTerms();
        Started();
        LanguagePicker();
        // One frame lets Settings_UpdateLanguageUI set the initial checks, with English as the
        // starting choice.
        Run("frames 1");
        Assert.Equal(Color.white, Check("English"));
        Assert.Equal(Color.clear, Check("French"));

        Run("send \"" + Picker + "/French\" OnClick", "frames 1");

        Assert.Equal(Color.clear, Check("English"));
        Assert.Equal(Color.white, Check("French"));
        // One click updates four places at once: the application's language enum, the CA_Language
        // player pref, I2's current language and its term lookup.
        Assert.Equal(ApplicationVariables.LanguageName.French, ApplicationVariables.use.language);
        Assert.Equal("French", PlayerPrefs.GetString("CA_Language"));
        Assert.Equal("French (France)", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.Equal("Bienvenue dans", I2.Loc.ScriptLocalization_CS.Get("Welcome to"));
    }

    [Fact]
    public void TextsWithATermInTheNewLanguageAreRelabelledTheOthersStayEnglish()
    {
        if (Isolated()) return;
        TranslatedTerms();
        Started();
        LanguagePicker();
        Add("UI Root/Menu/Tools", "UILabel");
        // The Localize component ties the label to the term Tools, which has French and Italian
        // texts in the table.
        Add("UI Root/Menu/Tools", "I2.Loc.Localize", "Term=Tools");
        Add("UI Root/Menu/Actions", "UILabel");
        Add("UI Root/Menu/Actions", "I2.Loc.Localize", "Term=Actions");
        Add("UI Root/Menu/Version", "UILabel");
        // The version label is set by DisplayVersionNumber, not by a Localize term, yet its prefix
        // still follows the language, as the Italian check shows.
        Add("UI Root/Menu/Version", "DisplayVersionNumber");
        Run("frames 1");
        Assert.Equal("Tools", Get<UILabel>("UI Root/Menu/Tools").text);
        Assert.Equal("Version 4.1.1492", Get<UILabel>("UI Root/Menu/Version").text);

        Run("send \"" + Picker + "/French\" OnClick", "frames 1");
        Assert.Equal("Outils", Get<UILabel>("UI Root/Menu/Tools").text);
        // Actions has no French text in the table, so its label keeps the English word after the
        // switch.
        Assert.Equal("Actions", Get<UILabel>("UI Root/Menu/Actions").text);

        Run("send \"" + Picker + "/Italian\" OnClick", "frames 1");
        Assert.Equal("Strumenti", Get<UILabel>("UI Root/Menu/Tools").text);
        Assert.Equal("Versione 4.1.1492", Get<UILabel>("UI Root/Menu/Version").text);

        // Switching back to English restores the original English texts on both labels.
        Run("send \"" + Picker + "/English\" OnClick", "frames 1");
        Assert.Equal("Tools", Get<UILabel>("UI Root/Menu/Tools").text);
        Assert.Equal("Version 4.1.1492", Get<UILabel>("UI Root/Menu/Version").text);
    }
}
