/*
 * Checks that the zSpace controller ties head tracking, the stylus object and mouse emulation to
 * whether zSpace is in use. It also checks that the platform falls back to the plain VR rig when
 * no zSpace display is present. Each test builds its scene through the StereoTest helpers and
 * advances frames through Run. It then reads the controllers' static instances and the objects
 * under _VRRoot and FocusRoot.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J193: zSpaceController switches head and stylus tracking and mouse emulation.
public class ZSpaceTrackingTests : StereoTest
{
    [Fact]
    public void UsingZSpaceTurnsTrackingAndTheStylusOnAndOff()
    {
        if (Isolated()) return;
        ZSpaceOn();

        Assert.True(zSpaceController.isUsingZSpace);
        Assert.True(zSpaceController.use.isTracking);
        Assert.True(zSpaceStylusController.use.enableStylus);
        Assert.True(Find("_VRRoot/zSpaceStylus(Clone)").activeSelf);
        // Mouse emulation is read back through Core rather than the controller field, so this
        // checks that the setting reaches Core while zSpace is in use; the fallback test sets the
        // same field and expects Core to report it off.
        zSpaceController.use.isEmulateMouse = true;
        Assert.True(Core.IsMouseEmulationEnabled());

        zSpaceController.isUsingZSpace = false;
        // One frame lets the controller act on the cleared flag before tracking and the stylus
        // object are checked.
        Run("frames 1");
        Assert.False(Core.IsTrackingEnabled());
        Assert.False(zSpaceController.use.isTracking);
        Assert.False(Find("_VRRoot/zSpaceStylus(Clone)").activeSelf);
    }

    [Fact]
    public void WithoutTheDisplayZSpacePlatformFallsBackToTheVRRig()
    {
        if (Isolated()) return;
        GraphicsCanDoStereo();
        Scene(displayPresent: false);
        StylusPrefab();
        Mouse3DPrefab();
        // The platform object is created and its hardware settings applied before
        // SetPlatformToZSpace is sent, with two frames after each step so both take effect.
        Run("new Platform", "add Platform ApplyPlatformHardwareSettings", "frames 2");

        Run("send _ControllerRoot SetPlatformToZSpace", "frames 2");

        Assert.True(VRController.use.enableStereoscopic);
        Assert.False(zSpaceController.zSpaceIsAvailable);
        Assert.False(zSpaceController.isUsingZSpace);
        Assert.False(zSpaceController.use.isTracking);
        zSpaceController.use.isEmulateMouse = true;
        Assert.False(Core.IsMouseEmulationEnabled());
        Assert.Null(Find("_VRRoot").GetComponent<zSpaceStylusController>());
        // the display plane takes the VR left eye, which is placed by VRController rather than the zSpace frustum
        Assert.Same(Get<Camera>("FocusRoot/FocusCamera/ZSLeftCamera"), Get<CADisplayPlane>("DisplayPlane").camera);
        // The final argument is the number of decimal places compared.
        Assert.Equal(-0.2f, Find("FocusRoot/FocusCamera/ZSLeftCamera").transform.localPosition.x, 4);
    }
}
