using PelteTo;
using UnityEngine;
using Xunit;

// J6 applying the platform to the devices: ApplyPlatformHardwareSettings waits for the focus camera, then sets stereo,
// zSpace tracking and the 3-D mouse for the platform, and again on every platform change.
public class ApplyPlatformTests : StartupScene
{
    /// <summary>The stereo parts of the CA scene: the display plane, the VR eye cameras, and the "ZCore" (a zSpace
    /// display attached), "zSpaceStylus" and "Mouse3D" prefabs the code loads.</summary>
    void StereoParts()
    {
        Run("new DisplayPlane",
            "add DisplayPlane CADisplayPlane",
            "set DisplayPlane CADisplayPlane.focus #FocusRoot",
            "add FocusRoot/FocusCamera UICamera",
            "new Prefabs/ZCore",
            "add Prefabs/ZCore zSpace.Core.ZCore",
            "set Prefabs/ZCore zSpace.Core.ZCore.displayHardwarePresent true",
            "prefab Prefabs/ZCore ZCore",
            "new Prefabs/zSpaceStylus/Stylus",
            "add Prefabs/zSpaceStylus StylusCustomInput",
            "add Prefabs/zSpaceStylus/Stylus zSpaceStylus",
            "prefab Prefabs/zSpaceStylus zSpaceStylus",
            "new Prefabs/Mouse3D/Pointer",
            "add Prefabs/Mouse3D Mouse3D",
            "add Prefabs/Mouse3D Mouse3D_CustomInput",
            "prefab Prefabs/Mouse3D Mouse3D");
        foreach (string eye in new[] { "Left", "Right" })
            Run("new FocusRoot/FocusCamera/ZS" + eye + "Camera",
                "add FocusRoot/FocusCamera/ZS" + eye + "Camera Camera",
                "add FocusRoot/FocusCamera/ZS" + eye + "Camera CAVR_Eye",
                "set FocusRoot/FocusCamera/ZS" + eye + "Camera CAVR_Eye.myEye " + eye);
    }

    [Fact]
    public void EachPlatformSetsStereoZSpaceAndThe3DMouse()
    {
        if (Isolated()) return;
        // the graphics check the code makes at start (Windows with OpenGL): the stand-in has neither, so the test answers
        VRController.canDoVR = true;
        StartPlayer();
        Run("new Platform", "add Platform ApplyPlatformHardwareSettings", "frames 2");
        NotificationCenter.DefaultCenter().PostNotification(null, "SetPlatformToVR");
        Run("frames 2");
        Assert.False(VRController.use.enableStereoscopic);

        // once the focus camera is there, the platform chosen meanwhile is applied
        CAScene();
        StereoParts();
        Run("frames 2");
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
        Assert.True(Engine.exceptions.Count == 0, string.Join("\n", Engine.exceptions));
    }
}
