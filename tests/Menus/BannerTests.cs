/*
 * Tests the home panel's maintenance banner, version label and build banner. The maintenance text
 * is served as a web file before sign-in. The version data is written as a resource whose release
 * status picks the build banner.
 */
using UnityEngine;
using Xunit;

// J185 the home panel's maintenance banner, J186 its version label and pre-release banner.
public class BannerTests : SettingsTest
{
    [Fact]
    public void TheMaintenanceBannerShowsTheServedTextOnceFetched()
    {
        if (Isolated()) return;
        // The status file is served before sign-in, because the banner's text is fetched when the
        // home panel starts.
        WebFile("status.vendor.example/maintenance.txt", "Maintenance on Saturday from 10:00 to 12:00 UTC");
        StartSignedIn();
        Assert.Equal("Maintenance on Saturday from 10:00 to 12:00 UTC", Get<UILabel>(Home + "/Maintenance").text);

        // home shown again shows the text fetched once, even with the server gone
        WebDown();
        // Opening settings and then going back home makes the home panel show again, this time
        // with the server down.
        OpenSettings();
        Press(Dock + "/Home", "wait 1");
        Assert.Equal("Maintenance on Saturday from 10:00 to 12:00 UTC", Get<UILabel>(Home + "/Maintenance").text);
    }

    [Fact]
    public void WithoutTheStatusTheBannerIsEmpty()
    {
        if (Isolated()) return;
        StartSignedIn();
        // With no file served, the label stays empty and the fetch error is logged.
        Assert.Equal("", Get<UILabel>(Home + "/Maintenance").text);
        Assert.Contains("Error getting maitenance string", log);
    }

    [Fact]
    public void AReleaseBuildShowsItsVersionAndNoBanner()
    {
        if (Isolated()) return;
        StartSignedIn();
        Assert.Equal("Version 4.1.1492", Get<UILabel>(Home + "/Version").text);
        // For a release build the build banner is fully transparent and its label is empty.
        Assert.Equal(0f, Get<UIWidget>(Home + "/Build").alpha);
        Assert.Equal("", Get<UILabel>(Home + "/Build/Label").text);
    }

    [Theory]
    [InlineData("Beta", "Beta")]
    [InlineData("Alpha", "Alpha Build. For internal evaluation only.")]
    public void APreReleaseBuildShowsItsBanner(string status, string banner)
    {
        if (Isolated(new object[] { status, banner })) return;
        // The version resource is written before startup, so the label shows its 4.2.3 and the
        // banner follows its release status.
        WriteResource("VersionData_CA.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><VersionData><major>4</major><minor>2</minor><build>3</build>"
            + "<releaseStatus>" + status + "</releaseStatus><latestVersionUrl>http://media.example/installers/LatestVersion_CA.xml</latestVersionUrl></VersionData>");
        StartSignedIn();
        Assert.Equal("Version 4.2.3", Get<UILabel>(Home + "/Version").text);
        Assert.Equal(1f, Get<UIWidget>(Home + "/Build").alpha);
        // A "Beta" status shows its own name, while "Alpha" shows a longer internal-evaluation
        // notice.
        Assert.Equal(banner, Get<UILabel>(Home + "/Build/Label").text);
    }
}
