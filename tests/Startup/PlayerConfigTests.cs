using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J7 the player config file: AdditionalPlayerConfig reads StreamingAssets/PlayerConfig.txt (JSON) at Awake; its
// zSpace default makes the start-up take zSpace only where zSpace is licensed, whatever platform was stored.
public class PlayerConfigTests : StartupScene
{
    [Fact]
    public void TheConfigFileIsReadAndItsZSpaceDefaultOverridesTheStoredPlatform()
    {
        if (Isolated()) return;
        WriteStreamingAsset("PlayerConfig.txt", "{\"GradeAppropriate\":true,\"DisableUpdates\":true,\"zSpaceDefault\":true}");
        Utilities.SerializeToFile<string>("VR", Path.Combine(dataFolder, "config", "QuareRa", "CA_HardwarePlatform.txt"));
        StartPlayer();
        Run("frames 2");

        AdditionalPlayerConfig.PlayerConfigData config = AdditionalPlayerConfig.use.currentConfig;
        Assert.True(config.GradeAppropriate);
        Assert.True(config.DisableUpdates);
        Assert.True(config.zSpaceDefault);
        Assert.Contains("Grade Appropriate: True", log);
        Assert.Contains("zSpace Default: True", log);
        // no zSpace licence: the desktop, not the stored VR
        Assert.Contains("Local Platform is Desktop", log);
    }

    [Fact]
    public void WithoutTheFileEveryOptionIsOff()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("frames 2");

        AdditionalPlayerConfig.PlayerConfigData config = AdditionalPlayerConfig.use.currentConfig;
        Assert.False(config.GradeAppropriate || config.DisableUpdates || config.zSpaceDefault);
        Assert.DoesNotContain("Additional player config items", log);
    }
}
