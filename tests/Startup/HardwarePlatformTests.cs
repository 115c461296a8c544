using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J5 the OS and hardware platform: ApplicationVariables detects the OS at start, takes the hardware platform from the
// player config, the stored choice or the graphics, keeps a new choice (PlayerPrefs and the machine's platform file)
// and falls back to the desktop when the licence no longer covers the platform.
public class HardwarePlatformTests : StartupScene
{
    string PlatformFile { get { return Path.Combine(dataFolder, "config", "QuareRa", "CA_HardwarePlatform.txt"); } }

    static ApplicationVariables.HardwarePlatform Platform { get { return ApplicationVariables.use.hardwarePlatform; } }

    [Fact]
    public void AChosenPlatformIsKeptAndALicenceCheckWithoutItReturnsToTheDesktop()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("frames 2");
        Assert.Contains("Platform is Linux", log);
        Assert.Contains("Local Platform is Desktop", log);
        int changes = 0;
        ApplicationVariables.use.OnChange += () => changes++;

        // the settings' platform choice
        NotificationCenter.DefaultCenter().PostNotification(null, "SetPlatformToVR");

        Assert.Equal(ApplicationVariables.HardwarePlatform.VR, Platform);
        Assert.Equal(1, changes);
        Assert.Equal("VR", PlayerPrefs.GetString("CA_HardwarePlatform"));
        Assert.Equal("VR", Utilities.DeserializeFromFile<string>(PlatformFile));

        // the key list is read again: no VR licence
        NotificationCenter.DefaultCenter().PostNotification(null, "RefreshKeyList");

        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, Platform);
        Assert.Equal(2, changes);
        Assert.Equal("Desktop", Utilities.DeserializeFromFile<string>(PlatformFile));
    }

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
