using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J10 picking the TOC and CA scenes: TOCRoot loads the TOC for the machine, SceneManager picks the scenes by OS,
// stereo graphics and the last choice, PlatformToggles lets the user choose among the licensed platforms, and the
// launch button loads the level.
public class ScenePickTests : StartupScene
{
    /// <summary>The TOC scene: the scene names, the platform toggles (Desktop, VR, zSpace) and the launch button.</summary>
    void TOCScene()
    {
        Run("new TOC/Scenes", "add TOC/Scenes ObvoRa.SceneManager",
            "set TOC/Scenes ObvoRa.SceneManager.tocDesktop TOC_Desktop", "set TOC/Scenes ObvoRa.SceneManager.tocDesktop_VR TOC_Desktop_VR",
            "set TOC/Scenes ObvoRa.SceneManager.caDesktop CA_Desktop", "set TOC/Scenes ObvoRa.SceneManager.caVR CA_VR",
            "set TOC/Scenes ObvoRa.SceneManager.caZSpace CA_zSpace", "frames 1");
    }

    void Toggles()
    {
        Run("new TOC/Platforms", "add TOC/Platforms UIWidget", "set TOC/Platforms UIWidget.height 195");
        foreach (string p in new[] { "Desktop", "VR", "zSpace" })
            Run("new TOC/Platforms/" + p, "add TOC/Platforms/" + p + " BoxCollider", "add TOC/Platforms/" + p + " UI_RadioButton",
                "set TOC/Platforms/" + p + " UI_RadioButton.toggleGroupName Platform", "set TOC/Platforms/" + p + " UI_RadioButton.buttonName " + p);
        Run("add TOC/Platforms PlatformToggles",
            "set TOC/Platforms PlatformToggles.desktop #TOC/Platforms/Desktop:UI_RadioButton",
            "set TOC/Platforms PlatformToggles.vr #TOC/Platforms/VR:UI_RadioButton",
            "set TOC/Platforms PlatformToggles.zSpace #TOC/Platforms/zSpace:UI_RadioButton",
            "new TOC/Launch", "add TOC/Launch BoxCollider", "add TOC/Launch LaunchScene", "frames 2");
    }

    [Fact]
    public void TheTOCOffersTheDesktopAndLaunchesTheCAScene()
    {
        if (Isolated()) return;
        Started();
        Run("new Boot", "add Boot TOCRoot", "frames 2");
        Assert.Contains("Level loaded: TOC_Desktop", log);
        TOCScene();
        Toggles();

        // no stereo graphics here: only the desktop is offered
        Assert.False(Find("TOC/Platforms/VR").activeSelf);
        Assert.False(Find("TOC/Platforms/zSpace").activeSelf);
        Assert.Equal(65, Get<UIWidget>("TOC/Platforms").height);
        Assert.True(Get<UI_RadioButton>("TOC/Platforms/Desktop").isToggled);
        Assert.Equal("CA_Desktop", PlayerPrefs.GetString("CA_LastCAScene"));

        Run("send TOC/Launch OnClick", "frames 1");
        Assert.Contains("Level loaded: CA_Desktop", log);
        Assert.Equal("CA_Desktop", Application.loadedLevelName);
    }

    [Fact]
    public void WithStereoGraphicsTheLastSceneIsKeptOnlyWhereLicensed()
    {
        if (Isolated()) return;
        PlayerPrefs.SetString("CA_LastCAScene", "CA_VR");
        Started();
        // the stand-in player is Linux without OpenGL stereo: the test names the Windows machine the code checks for
        ApplicationVariables.use.osPlatform = ApplicationVariables.OSPlatform.PC;
        VRController.canDoVR = true;
        TOCScene();

        Run("send TOC/Scenes InitScenes");
        Assert.Equal("TOC_Desktop_VR", SceneManager.use.tocToUse);
        Assert.Equal("CA_VR", SceneManager.use.caSceneToUse);

        // no VR or zSpace licence: both shown but disabled, back to the desktop
        Toggles();
        Assert.True(Find("TOC/Platforms/VR").activeSelf);
        Assert.False(Get<UI_RadioButton>("TOC/Platforms/VR").isEnabled);
        Assert.True(Get<UI_RadioButton>("TOC/Platforms/Desktop").isToggled);
        Assert.Equal("CA_Desktop", SceneManager.use.caSceneToUse);
        Assert.Equal("CA_Desktop", PlayerPrefs.GetString("CA_LastCAScene"));
        Run("send TOC/Platforms/VR OnClick", "frames 1");
        Assert.Equal("CA_Desktop", SceneManager.use.caSceneToUse);

        // the dock's TOC button
        NotificationCenter.DefaultCenter().PostNotification(null, "ClickOnOpenTOC");
        Run("frames 1");
        Assert.Contains("Level loaded: TOC_Desktop", log);
    }
}
