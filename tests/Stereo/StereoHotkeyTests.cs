/*
 * Checks that the StereoHotkey component moves the hardware platform between Desktop and VR on F6
 * or Alt+S. With no licence, or with graphics that cannot do stereo, the platform stays on Desktop
 * and the reason is logged.
 */
using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J203: F6 or Alt+S switches between the desktop and the last stereo platform; the first switch needs a licence.
public class StereoHotkeyTests : StereoTest
{
    /// <summary>
    /// Reads the live platform each time, so every assert sees the state left by the frames just
    /// run.
    /// </summary>
    static ApplicationVariables.HardwarePlatform Platform { get { return ApplicationVariables.use.hardwarePlatform; } }

    [Fact]
    public void F6WithoutAZSpaceLicenceLeavesTheZSpaceBuildOnDesktop()
    {
        if (Isolated()) return;
        GraphicsCanDoStereo();
        // the zSpace build's player config, where the code reads it
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "PlayerConfig.txt"), "{\"zSpaceDefault\": true}");
        // The licence objects are added before the scene and the hotkey, so they already exist
        // when the start-up frames run.
        NoLicence();
        Scene();
        ZViewPrefab();
        Run("new Hotkey", "add Hotkey StereoHotkey", "frames 2");
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, Platform);

        Run("key F6", "frames 2");
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, Platform);
        // canDoVR is still true here, so the refusal comes from the licence, and the logged text
        // tells it apart from the graphics refusal checked next.
        Assert.Contains("can do VR, but not authorized for anything else; staying in desktop mode", log);

        // With canDoVR cleared, the other key, Alt+S, gets the graphics refusal instead.
        VRController.canDoVR = false;
        Run("key LeftAlt+S", "frames 2");
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, Platform);
        Assert.Contains("can't do VR; staying in desktop mode", log);
    }

    [Fact]
    public void TheHotkeyLeavesStereoAndReturnsToIt()
    {
        if (Isolated()) return;
        GraphicsCanDoStereo();
        Scene();
        Run("new Hotkey", "add Hotkey StereoHotkey", "frames 2");
        Assert.Equal(ApplicationVariables.HardwarePlatform.VR, Platform);
        // The mouse is turned off and the cursor hidden first, so the asserts after the switch
        // show that leaving stereo turned both back on.
        Get<UICamera>("FocusRoot/FocusCamera").useMouse = false;
        Cursor.visible = false;

        Run("key F6", "frames 2");
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, Platform);
        Assert.True(Get<UICamera>("FocusRoot/FocusCamera").useMouse);
        Assert.True(Cursor.visible);

        Run("key LeftAlt+S", "frames 2");
        Assert.Equal(ApplicationVariables.HardwarePlatform.VR, Platform);
        // A plain S without Alt leaves VR in place.
        Run("key S", "frames 2");
        Assert.Equal(ApplicationVariables.HardwarePlatform.VR, Platform);
    }
}
