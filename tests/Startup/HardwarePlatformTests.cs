using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J5 the OS and hardware platform: ApplicationVariables detects the OS at start, takes the hardware platform from the
// player config, the stored choice or the graphics, and falls back to the desktop (kept in PlayerPrefs) when the licence
// does not cover the platform.
public class HardwarePlatformTests : StartupScene
{
    string PlatformFile { get { return Path.Combine(dataFolder, "config", "QuareRa", "CA_HardwarePlatform.txt"); } }

    static ApplicationVariables.HardwarePlatform Platform { get { return ApplicationVariables.use.hardwarePlatform; } }

    [Fact]
    public void TheStoredPlatformAndTheSlideURLFlagAreReadAtStart()
    {
        if (Isolated()) return;
        Utilities.SerializeToFile<string>("zSpace", PlatformFile);
        WriteStreamingAsset("SlideURL_on", "");
        StartPlayer();
        Run("frames 2");

        Assert.Contains("Local Platform is zSpace", log);
        // the start-up's first licence check finds no zSpace key
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, Platform);
        Assert.Equal("Desktop", PlayerPrefs.GetString("CA_HardwarePlatform"));
        // the StreamingAssets flag that shows the slides' URL field
        Assert.True(ApplicationVariables.use.ShowSlideUrl);
    }
}
