/*
 * Checks the menu banners: a maintenance label filled from text served over the web, and version,
 * build and release labels driven by the bundled version data. The maintenance tests compare a
 * served status with no status at all. The version tests compare the default release data with
 * pre-release data written as a resource before startup, one theory row per release status.
 */
using UnityEngine;
using Xunit;

// J185 the maintenance banner, J186 the version label and the release banner.
public class BannerTests : SettingsTest
{
    [Fact]
    public void TheMaintenanceBannerShowsTheServedTextOnceFetched()
    {
        if (Isolated()) return;
        Web();
        WebFile("status.vendor.example/maintenance.txt", "Maintenance on Saturday from 10:00 to 12:00 UTC");
        Started();
        Add("UI Root/Home/Maintenance", "UILabel");
        Add("UI Root/Home/Maintenance", "CheckForCAMatenance");
        Run("wait 1");
        Assert.Equal("Maintenance on Saturday from 10:00 to 12:00 UTC", Get<UILabel>("UI Root/Home/Maintenance").text);

        // a second banner (another menu) shows the text fetched once, even with the server gone
        WebDown();
        Add("UI Root/Settings/Maintenance", "UILabel");
        Add("UI Root/Settings/Maintenance", "CheckForCAMatenance");
        Run("frames 2");
        Assert.Equal("Maintenance on Saturday from 10:00 to 12:00 UTC", Get<UILabel>("UI Root/Settings/Maintenance").text);
    }

    [Fact]
    public void WithoutTheStatusTheBannerIsEmpty()
    {
        if (Isolated()) return;
        Started();
        // The label starts with placeholder text, so the test shows that the banner clears it
        // rather than leaving it in place.
        Add("UI Root/Home/Maintenance", "UILabel", "text=Maintenance");
        Add("UI Root/Home/Maintenance", "CheckForCAMatenance");
        Run("wait 1");
        Assert.Equal("", Get<UILabel>("UI Root/Home/Maintenance").text);
        // The failed fetch also logs an error, matched exactly as logged.
        Assert.Contains("Error getting maitenance string", log);
    }

    /// <summary>
    /// Builds the version label, the build widget with its label, and the release title, each with
    /// the component that fills it. One frame then runs so they update.
    /// </summary>
    void VersionLabels()
    {
        Add("UI Root/Menu/Version", "UILabel");
        Add("UI Root/Menu/Version", "DisplayVersionNumber");
        Add("UI Root/Menu/Build", "UIWidget");
        Add("UI Root/Menu/Build/Label", "UILabel");
        Add("UI Root/Menu/Build", "BuildVersionFeedback");
        Add("UI Root/Menu/Release", "UILabel");
        Add("UI Root/Menu/Release", "TitleReleaseLabel");
        Run("frames 1");
    }

    [Fact]
    public void AReleaseBuildShowsItsVersionAndNoBanner()
    {
        if (Isolated()) return;
        Started();
        VersionLabels();
        // The default data gives a release build: version 4.1.1492, the build widget hidden at
        // alpha 0, and both banner texts empty.
        Assert.Equal("Version 4.1.1492", Get<UILabel>("UI Root/Menu/Version").text);
        Assert.Equal(0f, Get<UIWidget>("UI Root/Menu/Build").alpha);
        Assert.Equal("", Get<UILabel>("UI Root/Menu/Build/Label").text);
        Assert.Equal("", Get<UILabel>("UI Root/Menu/Release").text);
    }

    [Theory]
    [InlineData("Beta", "Beta", "Beta")]
    [InlineData("Alpha", "Alpha Build. For internal evaluation only.", "Alpha - Internal Testing Only")]
    public void APreReleaseBuildShowsItsBanner(string status, string banner, string title)
    {
        if (Isolated(new object[] { status, banner, title })) return;
        // The resource carries major 4, minor 2, build 3 and the row's release status. It is
        // written before Started, and the version label below shows 4.2.3.
        WriteResource("VersionData_CA.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><VersionData><major>4</major><minor>2</minor><build>3</build>"
            + "<releaseStatus>" + status + "</releaseStatus><latestVersionUrl>http://media.example/installers/LatestVersion_CA.xml</latestVersionUrl></VersionData>");
        Started();
        VersionLabels();
        Assert.Equal("Version 4.2.3", Get<UILabel>("UI Root/Menu/Version").text);
        // A pre-release status shows the build widget fully with the row's banner text, and the
        // release label gets that status's title.
        Assert.Equal(1f, Get<UIWidget>("UI Root/Menu/Build").alpha);
        Assert.Equal(banner, Get<UILabel>("UI Root/Menu/Build/Label").text);
        Assert.Equal(title, Get<UILabel>("UI Root/Menu/Release").text);
    }
}
