using PelteTo;
using UnityEngine;
using Xunit;

// J203: F6 or Alt+S switches between the desktop and a stereo platform; without a stereo licence it stays on the desktop.
public class StereoHotkeyTests : SceneTest
{
    static ApplicationVariables.HardwarePlatform Platform { get { return ApplicationVariables.use.hardwarePlatform; } }

    [Fact]
    public void WithoutAStereoLicenceTheHotkeyStaysOnTheDesktop()
    {
        if (Isolated()) return;
        // the graphics check of a stereo-capable machine (Windows with OpenGL), which the Linux stand-in cannot make
        VRController.canDoVR = true;
        Started();
        Run("wait 7");
        Assert.Contains("Local Platform is VR", log);
        // the start-up's licence check finds no VR key
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, Platform);
        Assert.False(VRController.use.enableStereoscopic);

        Run("key F6", "frames 2");
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, Platform);
        Assert.Contains("can do VR, but not authorized for anything else; staying in desktop mode", log);

        VRController.canDoVR = false;
        Run("key LeftAlt+S", "frames 2");
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, Platform);
        Assert.Contains("can't do VR; staying in desktop mode", log);
        NoExceptions();
    }
}
