/*
 * These tests drive the settings panel and the chain from the sign-in page through the register
 * form. They press buttons and then check the log, the label texts, which children are active and
 * the file written to disk. The two download-page tests share OpenDownloadPage. One writes the
 * EULA resource and the served PDF before start; the other leaves both out.
 */
using System.IO;
using FocusPanelLogic;
using UnityEngine;
using Xunit;

// J177 terms and EULA: the settings' terms button, the legal page of the register form and its download page.
public class TermsTests : SettingsTest
{
    const string Menu = "UI Root/FocusMenu/";

    [Fact]
    public void TheTermsButtonOpensTheEulaAndShowsItsFeedbackForFiveSeconds()
    {
        if (Isolated()) return;
        StartSignedIn();
        OpenSettings();
        const string T = Panel + "/Terms";

        // One press logs the URL being opened, shows Opening in place of Label and disables the
        // button. Waiting 5.1 seconds, just past five, brings back Label and re-enables the
        // button.
        Press(T);
        Assert.Contains("OpenURL: http://docs.example/EULA.pdf", log);
        Assert.True(Find(T + "/Opening").activeSelf);
        Assert.False(Find(T + "/Label").activeSelf);
        Assert.False(Get<UIButton>(T).isEnabled);
        Run("wait 5.1");
        Assert.True(Find(T + "/Label").activeSelf);
        Assert.False(Find(T + "/Opening").activeSelf);
        Assert.True(Get<UIButton>(T).isEnabled);
    }

    /// <summary>
    /// Goes from the sign-in page to the register page and then to its legal page. It waits one
    /// second after each press so the next panel exists before it is pressed. It expects
    /// LoginPanel(Clone) to be showing.
    /// </summary>
    void OpenDownloadPage()
    {
        Press(Menu + "LoginPanel(Clone)/Register", "wait 1");
        Press(Menu + "RegisterPanel(Clone)/Legal", "wait 1");
    }

    [Fact]
    public void TheLegalPageShowsTheEulaAndTheDownloadPageSavesThePdf()
    {
        if (Isolated()) return;
        // The text resource feeds the legal panel's Text label, and the web file is what Save
        // fetches.
        WriteResource("ObvoRa_EULA.txt", "END USER LICENSE AGREEMENT\nUse of the software is licensed, not sold.");
        WebFile("media.example/EULA.pdf", "%PDF-1.4 the agreement");
        Started();
        OpenDownloadPage();

        Assert.StartsWith("END USER LICENSE AGREEMENT", Get<UILabel>(Menu + "LegalPanel(Clone)/Text").text);
        Press(Menu + "LegalPanel(Clone)/Download");
        Assert.Contains("OpenURL: http://play.example/EULA.pdf", log);

        Press(Menu + "LegalPanel(Clone)/Save", "wait 1");
        // The path shown after the fixed prefix and blank line must be the same file the PDF bytes
        // were written to.
        string saved = Path.Combine(dataFolder, "config", "VELLANEX", "Program", "EULA.pdf");
        Assert.Equal("End User License Agreement downloaded to:\n\n" + saved, Get<UILabel>(Menu + "LegalDownloadPanel(Clone)/Label").text);
        Assert.Equal("%PDF-1.4 the agreement", File.ReadAllText(saved));
        // handed to the desktop to open, not run as a program
        Assert.DoesNotContain("Permission denied", log);

        // nobody is signed in: back leads to the sign-in page
        Press(Menu + "LegalDownloadPanel(Clone)/Back", "wait 1");
        Assert.NotNull(Find("UI Root/FocusMenu").GetComponentInChildren<LoginUserPanel>());
        Assert.Null(Find("UI Root/FocusMenu").GetComponentInChildren<LegalDownloadPanel>());
    }

    [Fact]
    public void WithoutTheEulaTextOrThePdfThePagesSayWhatIsMissing()
    {
        if (Isolated()) return;
        Started();
        OpenDownloadPage();

        // With neither written, the log names the missing resource and the label stays empty. Save
        // then shows the HTTP status as an error and creates no file.
        Assert.Contains("No ObvoRa_EULA.txt found in the Resources", log);
        Assert.Equal("", Get<UILabel>(Menu + "LegalPanel(Clone)/Text").text);

        Press(Menu + "LegalPanel(Clone)/Save", "wait 1");
        Assert.Equal("Error:\n404 Not Found", Get<UILabel>(Menu + "LegalDownloadPanel(Clone)/Label").text);
        Assert.False(File.Exists(Path.Combine(dataFolder, "config", "VELLANEX", "Program", "EULA.pdf")));
    }
}
