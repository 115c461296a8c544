using PelteTo;
using UnityEngine;
using Xunit;

// J6 applying the platform to the devices: ApplyPlatformHardwareSettings waits for the focus camera, then sets stereo,
// zSpace tracking and the 3-D mouse for the platform, and again on every platform change.
public class ApplyPlatformTests : StartupScene
{
    [Fact]
    public void AStereoCapableMachineWithoutALicenceRunsOnTheDesktopWithoutStereo()
    {
        if (Isolated()) return;
        // the graphics check the code makes at start (Windows with OpenGL): the stand-in has neither, so the test answers
        VRController.canDoVR = true;
        Started();
        Run("wait 7");
        Assert.Contains("Local Platform is VR", log);
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, ApplicationVariables.use.hardwarePlatform);
        Assert.False(VRController.use.enableStereoscopic);
        Assert.Null(VRController.use.zCore);
        Assert.False(zSpaceController.isUsingZSpace);
        Assert.False(Mouse3DController.use.enable3DMouse);
        Assert.Equal(23.5f, Get<Camera>(Cam).fieldOfView);
        // the stereo controls of zSpace stay hidden
        Assert.False(Find("UI Root/Camera/Stereo/MouseToggle/MouseOn").activeSelf);
        Assert.False(Find("UI Root/Camera/Stereo/MouseToggle/MouseOff").activeSelf);
        NoExceptions();
    }
}
