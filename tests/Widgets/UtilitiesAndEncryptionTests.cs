using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// The encryption (CryptKeeper, with LogManager reporting its failures) as the program uses it: the home-page links are
// downloaded at start and cached encrypted; offline, the cache is decrypted. (Utilities' XML and vector strings are
// exercised by the CS4 session import, tests/DevTools/CS4SessionImportTests.cs.)
public class UtilitiesAndEncryptionTests : WebServiceTest
{
    const string Links = "{\"facebookUrl\":\"http://social.example/anatomy-viewer-official-page\","
        + "\"feedbackUrl\":\"http://www.anatomy-viewer.example/contact/feedback-form\","
        + "\"supportUrl\":\"http://www.anatomy-viewer.example/help/support-and-frequently-asked-questions\","
        + "\"userGuideurl\":\"http://www.anatomy-viewer.example/documentation/user-guide/index\"}";

    // where the program keeps the cache on Linux: <ApplicationData>/VELLANEX/<product>/home_links.txt
    static string CachedLinksFile
    {
        get { return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "VELLANEX", Application.productName, "home_links.txt"); }
    }

    static string Encrypt(string text) { return CryptKeeper.EncryptString(text, "HomeLinks", "HOME_LINKS_PASSWORD_PLACEHOLDER", "HOME_LINKS_SALT_PLACEHOLDER"); }

    static string Decrypt(string text) { return CryptKeeper.DecryptString(text, "HomeLinks", "HOME_LINKS_PASSWORD_PLACEHOLDER", "HOME_LINKS_SALT_PLACEHOLDER"); }

    [Fact]
    public void TheHomeLinksAreDownloadedAtStartAndCachedEncrypted()
    {
        if (Isolated()) return;
        WebFile("media.example/home_links.txt", Links);
        StartPlayer();
        Run("frames 3");

        Assert.Equal("http://www.anatomy-viewer.example/help/support-and-frequently-asked-questions", PathManager.use.supportURL);
        string cached = File.ReadAllText(CachedLinksFile);
        Assert.DoesNotContain("anatomy-viewer", cached);
        Assert.Equal(Links, Decrypt(cached));
    }

    [Fact]
    public void OfflineTheLinksComeFromTheEncryptedCache()
    {
        if (Isolated()) return;
        // a cache from an earlier run; the web has no links file now
        Directory.CreateDirectory(Path.GetDirectoryName(CachedLinksFile));
        File.WriteAllText(CachedLinksFile, Encrypt(Links));
        StartPlayer();
        Run("frames 3");

        Assert.Contains("Reading home_links from local file", log);
        Assert.Equal("http://www.anatomy-viewer.example/documentation/user-guide/index", PathManager.use.userGuideURL);
    }

    [Fact]
    public void ACacheThatDoesNotDecryptIsReportedAndTheShippedLinksStay()
    {
        if (Isolated()) return;
        Directory.CreateDirectory(Path.GetDirectoryName(CachedLinksFile));
        File.WriteAllText(CachedLinksFile, Encrypt(Links).Substring(0, 40) + "AAAA");
        StartPlayer();
        Run("frames 3");

        Assert.Contains("-- CryptKeeper.DecryptString", log);
        Assert.Equal("http://www.anatomy-viewer.example/support", PathManager.use.supportURL);
    }
}
