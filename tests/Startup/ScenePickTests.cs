using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J10 picking the TOC and CA scenes: SceneManager picks them by OS, stereo graphics and the last choice at the TOC's
// start, and PlatformToggles lets the user choose among the licensed platforms (the desktop TOC: TOCPanelsTests).
public class ScenePickTests : StartupScene
{
    [Fact]
    public void WithStereoGraphicsTheLastSceneIsKeptOnlyWhereLicensed()
    {
        if (Isolated()) return;
        PlayerPrefs.SetString("CA_LastCAScene", "CA_VR");
        host.StartLevel("TOC");
        // the stand-in player is Linux without OpenGL stereo: the test names the Windows machine the code checks for
        ApplicationVariables.use.osPlatform = ApplicationVariables.OSPlatform.PC;
        VRController.canDoVR = true;
        Run("frames 2");
        Assert.Contains("Level loaded: TOC_Desktop", log);
        Assert.Equal("TOC_zSpace", SceneManager.use.tocToUse);

        // no VR or zSpace licence: both shown but disabled, back to the desktop
        Run("wait 1");
        Assert.True(Find("UI Root/Platforms/VR").activeSelf);
        Assert.False(Get<UI_RadioButton>("UI Root/Platforms/VR").isEnabled);
        Assert.True(Get<UI_RadioButton>("UI Root/Platforms/Desktop").isToggled);
        Assert.Equal("CA_Desktop", SceneManager.use.caSceneToUse);
        Assert.Equal("CA_Desktop", PlayerPrefs.GetString("CA_LastCAScene"));
        // a click at the disabled button's place
        Click(Place(Find("UI Root/Platforms/VR")));
        Assert.Equal("CA_Desktop", SceneManager.use.caSceneToUse);

        // the dock's TOC button
        NotificationCenter.DefaultCenter().PostNotification(null, "ClickOnOpenTOC");
        Run("frames 1");
        Assert.Equal(2, log.Split("Level loaded: TOC_Desktop").Length - 1);
    }
}
