using PelteTo;
using UnityEngine;
using Xunit;

// J6 applying the platform to the devices: ApplyPlatformHardwareSettings waits for the focus camera, then sets stereo,
// zSpace tracking and the 3-D mouse for the platform, and again on every platform change.
public class ApplyPlatformTests : StartupScene
{
    [Fact]
    public void EachPlatformSetsStereoZSpaceAndThe3DMouse()
    {
        if (Isolated()) return;
        // the graphics check the code makes at start (Windows with OpenGL): the stand-in has neither, so the test answers
        VRController.canDoVR = true;
        Settings();
        Run("new Platform", "add Platform ApplyPlatformHardwareSettings", "frames 2");
        NotificationCenter.DefaultCenter().PostNotification(null, "SetPlatformToVR");
        Run("frames 2");
        Assert.False(VRController.use.enableStereoscopic);

        // once the focus camera is there (the CA scene, with a zSpace display attached), the platform chosen meanwhile is applied
        CAScene();
        Run("set Prefabs/ZCore zSpace.Core.ZCore.displayHardwarePresent true", "frames 2");
        Assert.True(VRController.use.enableStereoscopic);
        Assert.True(Mouse3DController.use.enable3DMouse);
        Assert.False(zSpaceController.isUsingZSpace);

        NotificationCenter.DefaultCenter().PostNotification(null, "SetPlatformToZSpace");
        Assert.True(VRController.use.enableStereoscopic);
        Assert.True(zSpaceController.isUsingZSpace);
        Assert.False(Mouse3DController.use.enable3DMouse);

        NotificationCenter.DefaultCenter().PostNotification(null, "SetPlatformToDesktop");
        Assert.False(VRController.use.enableStereoscopic);
        Assert.False(zSpaceController.isUsingZSpace);
        Assert.False(Mouse3DController.use.enable3DMouse);
        NoExceptions();
    }
}
