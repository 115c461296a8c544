/*
 * Tests of PathManager at start-up. The first test serves the home-links JSON over the web and
 * checks the folders, the links and the encrypted copy written for offline starts. The second test
 * supplies only that encrypted copy with no web answer, so the kept links are used. It then
 * changes the release status and checks that the user-guide and news URLs follow it.
 */
using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J8 paths, folders and home links: PathManager makes the data folders of the OS, takes the home-page links from
// the web (keeping an encrypted copy for offline starts) and picks URLs by release status.
public class PathsTests : StartupScene
{
    /// <summary>
    /// Four home-page links as JSON; each test compares them field by field with the PathManager
    /// properties.
    /// </summary>
    const string Links = "{\"facebookUrl\":\"http://social.example/page\",\"feedbackUrl\":\"http://help.example/feedback\","
        + "\"supportUrl\":\"http://help.example/support\",\"userGuideurl\":\"http://help.example/guide\"}";

    /// <summary>
    /// The application data folder under the test's data folder; it holds Models and the kept
    /// home_links.txt.
    /// </summary>
    string AppData { get { return Path.Combine(dataFolder, "config", "VELLANEX", "Program"); } }

    [Fact]
    public void TheStartMakesTheFoldersAndTakesTheHomeLinksFromTheWeb()
    {
        if (Isolated()) return;
        // The web is turned on and the links file is served at this address.
        Web();
        WebFile("media.example/home_links.txt", Links);
        StartPlayer();
        Run("wait 2");

        Assert.Contains("User Application data path: " + AppData, log);
        Assert.True(Directory.Exists(PathManager.use.localModelDirectory));
        Assert.Equal(AppData + "/Models", PathManager.use.localModelDirectory);
        Assert.Equal("http://help.example/support", PathManager.use.supportURL);
        Assert.Equal("http://help.example/guide", PathManager.use.userGuideURL);
        Assert.Equal("http://social.example/page", PathManager.use.facebookURL);
        // the copy for offline starts is encrypted
        string kept = File.ReadAllText(Path.Combine(AppData, "home_links.txt"));
        // Checking for a host name proves the kept copy is not stored as plain text.
        Assert.DoesNotContain("help.example", kept);
        // Decrypting with the same name, password and salt gives back the JSON exactly as it was
        // served.
        Assert.Equal(Links, CryptKeeper.DecryptString(kept, "HomeLinks", "HOME_LINKS_PASSWORD_PLACEHOLDER", "HOME_LINKS_SALT_PLACEHOLDER"));
    }

    [Fact]
    public void OfflineTheKeptLinksAreUsedAndTheReleaseStatusPicksTheURLs()
    {
        if (Isolated()) return;
        // With no web in this test the download fails, so only this encrypted copy can supply the
        // links.
        Directory.CreateDirectory(AppData);
        File.WriteAllText(Path.Combine(AppData, "home_links.txt"),
            CryptKeeper.EncryptString(Links, "HomeLinks", "HOME_LINKS_PASSWORD_PLACEHOLDER", "HOME_LINKS_SALT_PLACEHOLDER"));
        StartPlayer();
        Run("wait 2");

        Assert.Contains("Error while trying to download home_links", log);
        Assert.Equal("http://help.example/support", PathManager.use.supportURL);
        Assert.Equal("http://help.example/guide", PathManager.use.userGuideURL);
        // The news URL does not come from the links; it follows the release status.
        Assert.Equal("http://media.example/news/news.xml", PathManager.use.newsURL);

        // The URLs are read again after the status changes, so Alpha now yields the beta user
        // guide and the alpha news feed.
        PelteTo.Version.use.version.releaseStatus = PelteTo.Version.ReleaseStatus.Alpha;
        Assert.Equal("http://www.anatomy-viewer.example/userguide_beta", PathManager.use.userGuideURL);
        Assert.Equal("http://media.example/news/news_alpha.xml", PathManager.use.newsURL);
    }
}
