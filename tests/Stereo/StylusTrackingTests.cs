/*
 * Checks that zSpaceStylus takes its world position, ray, scale, pointed-at pixel and distance
 * from the core's stylus pose. It also checks that OnStylusUpdate fires only when the pose
 * changes, and that the buttons and screen tap are read only while isUsingZSpace and canDoVR are
 * both set.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J194: zSpaceStylus follows the tracked stylus: its pose, ray, the pixel it points at and its buttons.
public class StylusTrackingTests : StereoTest
{
    [Fact]
    public void TheStylusFollowsItsPoseAndReportsWhereItPoints()
    {
        if (Isolated()) return;
        ZSpaceOn();
        int updates = 0;
        // Counts the updates, so an unchanged pose can be shown to fire none.
        zSpaceStylus.use.OnStylusUpdate += () => updates++;

        // 10 cm right of the display centre, 10 cm in front of it, pointing straight at it
        Core.stylusPose = Matrix4x4.TRS(new Vector3(0.1f, 0f, -0.1f), Quaternion.identity, Vector3.one);
        Run("frames 1");

        Transform stylus = zSpaceStylus.use.transform;
        Matrix4x4 world = Core.GetTargetPose(zSpace.Core.ZCore.TargetType.Primary, zSpace.Core.ZCore.CoordinateSpace.World).Matrix;
        Assert.Equal((Vector3)world.GetColumn(3), stylus.position);
        Assert.Equal(Vector3.forward, zSpaceStylus.use.stylusRay.direction);
        Assert.Equal(VRController.use.viewerScale, stylus.localScale.x, 3);
        // The 0.1 m offset to the right moves only the x pixel, and y stays at 540.
        Assert.Equal(new Vector2(1328f, 540f), zSpaceStylus.use.pointingAtPixel);
        Assert.Equal(0.1f, zSpaceStylus.use.distanceToDevice, 4);
        Assert.Equal(1, updates);

        // A second frame with the same pose fires no update and reports a zero position change.
        Run("frames 1");
        Assert.Equal(1, updates);
        Assert.Equal(Vector3.zero, zSpaceStylus.use.stylusPositionChange);

        Core.stylusButtons[1] = true;
        Core.stylusTapPressed = true;
        // The buttons and tap are read straight from the core, with no frame in between.
        Assert.True(zSpaceStylus.use.GetButton(1));
        Assert.False(zSpaceStylus.use.GetButton(0));
        Assert.True(zSpaceStylus.use.GetScreenTap());
    }

    [Fact]
    public void WithTrackingOffTheButtonsAreNotRead()
    {
        if (Isolated()) return;
        ZSpaceOn();
        Core.stylusButtons[0] = true;
        Core.stylusTapPressed = true;

        // The core still reports the button and the tap as pressed, yet both reads come back false
        // once zSpace is off. They stay false with canDoVR cleared too.
        zSpaceController.isUsingZSpace = false;

        Assert.False(zSpaceStylus.use.GetButton(0));
        Assert.False(zSpaceStylus.use.GetScreenTap());
        VRController.canDoVR = false;
        Assert.False(zSpaceStylus.use.GetButton(0));
    }
}
