/*
 * Checks the launcher's update panel, which shows the running version and fetches an XML feed of
 * the latest installers. It compares versions and downloads the platform's installer into the user
 * application data folder. Feed is filled with string.Format: {0}, {1} and {2} are major, minor
 * and build, and {3} is the Linux installer URL. The tests leave that URL empty to mean no
 * installer for this platform, and its file is the one these runs download.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class UpdateCheckerPanelTests : WebServiceTest
{
    const string Feed = "<?xml version=\"1.0\"?><VersionDataLatestInstallers><version><major>{0}</major><minor>{1}</minor><build>{2}</build>"
        + "<releaseStatus>Release</releaseStatus></version><notes>Faster start</notes>"
        + "<windowsInstallerUrl>http://media.example/installers/Program.exe</windowsInstallerUrl>"
        + "<linuxInstallerUrl>{3}</linuxInstallerUrl></VersionDataLatestInstallers>";

    /// <summary>
    /// Starts the player, adds TestVersion and asks for the current version, which the panel shows
    /// as 4.1.1492.
    /// </summary>
    void Panel()
    {
        StartPlayer();
        Run("new Launcher", "add Launcher TestVersion", "frames 2", "gui \"Get current version\"", "frames 1");
    }

    /// <summary>
    /// Joins all shown texts with " | " so a substring check can match the start of one text, such
    /// as an error whose message varies.
    /// </summary>
    static string Shown { get { return string.Join(" | ", GUI.shownTexts); } }

    [Fact]
    public void ThePanelFindsDownloadsAndOffersTheNewerInstaller()
    {
        if (Isolated()) return;
        // 4.2.7 is newer than the running 4.1.1492, so the check offers it.
        WebFile("media.example/installers/LatestVersion_CA.xml", string.Format(Feed, 4, 2, 7, "http://media.example/installers/Program_4.2.7.run"));
        WebFile("media.example/installers/Program_4.2.7.run", new byte[] { 1, 2, 3, 4 });
        Panel();
        Assert.Contains("4.1.1492", GUI.shownTexts);

        Run("gui \"Check for updates\"", "frames 3");
        Assert.Contains("New version found: 4.2.7", GUI.shownTexts);

        Run("gui \"Download new installer\"", "frames 3");
        // The installer is saved under its file name from the feed URL, in the user application
        // data folder.
        string installer = Path.Combine(PelteTo.PathManager.use.userApplicationData, "Program_4.2.7.run");
        Assert.Contains("Download complete: " + installer, GUI.shownTexts);
        Assert.Contains("Run new installer", GUI.shownTexts);
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(installer));
    }

    [Fact]
    public void ThePanelSaysWhenItIsUpToDateWhenThereIsNoInstallerAndWhenTheFeedIsMissing()
    {
        if (Isolated()) return;
        Panel();   // no update feed on the web yet
        // With no feed served, the check shows an error and offers no download.
        Run("gui \"Check for updates\"", "frames 3");
        Assert.Contains("Error: ", Shown);
        Assert.DoesNotContain("Download new installer", GUI.shownTexts);

        // A feed naming the running version, 4.1.1492, reads as up to date.
        WebFile("media.example/installers/LatestVersion_CA.xml", string.Format(Feed, 4, 1, 1492, ""));
        Run("gui \"Check for updates\"", "frames 3");
        Assert.Contains("Currently up to date", GUI.shownTexts);

        // 5.0.0 is newer but its Linux URL is empty, so the download step reports that no
        // installer exists and offers nothing to run.
        WebFile("media.example/installers/LatestVersion_CA.xml", string.Format(Feed, 5, 0, 0, ""));
        Run("gui \"Check for updates\"", "frames 3", "gui \"Download new installer\"", "frames 3");
        Assert.Contains("Error: No installer available for this platform", GUI.shownTexts);
        Assert.DoesNotContain("Run new installer", GUI.shownTexts);
    }
}
