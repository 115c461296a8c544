/*
 * Tests the home panel's news window. A served news XML with two items and a served latest-version
 * file with a newer build give three rows: two news items and an update notice. Clicking a row
 * expands its message. With the server down the window warns instead, and with French chosen no
 * news rows appear.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J183 the home panel's news window and its update notice.
public class NewsWindowTests : SettingsTest
{
    const string N = Home + "/News";
    const string List = N + "/Scroll/List";

    /// <summary>
    /// Only the first item has an external URL, so only that row can show a link once expanded.
    /// </summary>
    const string News = "<?xml version=\"1.0\" encoding=\"utf-8\"?><News><newsItems>"
        + "<NewsData><title>Spring release</title><messagePreview>New muscles</messagePreview>"
        + "<message>The spring release adds the muscles of the hand.</message><externalUrl>http://www.anatomy-viewer.example/spring</externalUrl></NewsData>"
        + "<NewsData><title>Workshop</title><messagePreview>Join us</messagePreview><message>A workshop on sessions.</message></NewsData>"
        + "</newsItems></News>";

    /// <summary>
    /// Returns the rows currently under the list, in child order.
    /// </summary>
    ExpandoList_NewsItem[] Rows() { return Find(List).GetComponentsInChildren<ExpandoList_NewsItem>(); }

    string Text(ExpandoList_NewsItem row, string child) { return row.transform.Find(child).GetComponent<UILabel>().text; }

    [Fact]
    public void TheWindowListsTheServedNewsRowsExpandAndANewVersionIsAnnounced()
    {
        if (Isolated()) return;
        WebFile("media.example/news/news.xml", News);
        WebFile("media.example/installers/LatestVersion_CA.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><VersionDataLatestInstallers>"
            + "<version><major>4</major><minor>2</minor><build>10</build><releaseStatus>Release</releaseStatus></version>"
            + "<notes>Faster start.</notes><linuxInstallerUrl>http://media.example/installers/Program-4.2.10.run</linuxInstallerUrl></VersionDataLatestInstallers>");
        StartSignedIn();
        Run("wait 2");

        Assert.False(Get<UILabel>(N + "/NoInternet").enabled);
        ExpandoList_NewsItem[] rows = Rows();
        // Three rows appear: the two news items, then the notice for the newer 4.2.10 build.
        Assert.Equal(3, rows.Length);
        Assert.Equal("Spring release", Text(rows[0], "Title"));
        Assert.Equal("New muscles", Text(rows[0], "Message"));
        Assert.Equal("Workshop", Text(rows[1], "Title"));
        Assert.Equal("New version of " + Application.productName, Text(rows[2], "Title"));
        Assert.Equal("4.2.10 is now available.", Text(rows[2], "Message"));

        // a click on a row expands it (the rows share the prefab's name, so they are clicked as objects)
        Click(rows[0].gameObject);
        // Expanding joins the preview and the full message with a blank line between them. It also
        // shows the Url child and hides More.
        Assert.Equal("New muscles\n\nThe spring release adds the muscles of the hand.", Text(rows[0], "Message"));
        Assert.True(rows[0].transform.Find("Url").gameObject.activeSelf);
        Assert.False(rows[0].transform.Find("More").gameObject.activeSelf);
        Click(rows[0].transform.Find("Url").gameObject);
        Assert.Contains("OpenURL: http://www.anatomy-viewer.example/spring", log);

        Click(rows[2].gameObject);
        // The expanded notice adds the version's notes and the download prompt after the
        // availability line.
        Assert.StartsWith("4.2.10 is now available.\n\nFaster start.\n\nClick the button below to begin download.", Text(rows[2], "Message"));
    }

    [Fact]
    public void WithTheServerGoneTheWindowWarnsAndListsNothing()
    {
        if (Isolated()) return;
        StartSignedIn();
        // The server goes down after sign-in, so the fetch fails while the window is still
        // waiting.
        WebDown();
        Run("wait 3");
        Assert.True(Get<UILabel>(N + "/NoInternet").enabled);
        Assert.Empty(Rows());
        Assert.Contains("still checking...", log);
    }

    [Fact]
    public void NewsIsListedInEnglishOnly()
    {
        if (Isolated()) return;
        WebFile("media.example/news/news.xml", News);
        // French chosen in an earlier run
        PlayerPrefs.SetString("CA_Language", "French");
        StartSignedIn();
        Run("wait 2");
        Assert.Equal(ApplicationVariables.LanguageName.French, ApplicationVariables.use.language);
        Assert.False(Get<UILabel>(N + "/NoInternet").enabled);
        // With French chosen, the served English news gives no rows, even though the fetch
        // succeeded.
        Assert.Empty(Rows());
    }
}
