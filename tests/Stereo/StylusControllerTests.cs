/*
 * Checks that zSpaceStylusController hands input between the stylus and the mouse by the focus
 * menu's state on the zSpace platform. The core's mouse emulation and the cursor's visibility
 * follow the same switch. Vibration requests reach the core only while isUsingZSpace is set, and
 * the zSpaceStylusToggle notification shows or hides the stylus. Stylus_BuzzOnBG buzzes when the
 * stylus presses the background object but not when it presses another object in front of it.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J196: zSpaceStylusController hands input between stylus and mouse with the focus menu, toggles and buzzes the stylus.
public class StylusControllerTests : StereoTest
{
    [Fact]
    public void TheStylusTakesOverFromTheMouseWhileTheMenuIsHidden()
    {
        if (Isolated()) return;
        ZSpaceOn();
        // The menu is not hidden yet, so the mouse still drives NGUI and the stylus input is off.
        Run("send _ControllerRoot SetPlatformToZSpace", "frames 1");
        UICamera ui = Get<UICamera>("FocusRoot/FocusCamera");
        StylusCustomInput input = zSpaceStylusController.use.customInput;
        Assert.False(input.enabled);
        Assert.True(ui.useMouse);
        Assert.True(Core.IsMouseEmulationEnabled());

        // Hiding the menu hands input to the stylus, turns off mouse emulation and hides the
        // cursor. Showing it again gives input back to the mouse and shows the cursor.
        Run("set FocusMenu FocusPanelLogic.FocusMenuManager.state hidden", "frames 1");
        Assert.True(input.enabled);
        Assert.False(ui.useMouse);
        Assert.False(Core.IsMouseEmulationEnabled());
        Assert.False(Cursor.visible);

        Run("set FocusMenu FocusPanelLogic.FocusMenuManager.state shown", "frames 1");
        Assert.False(input.enabled);
        Assert.True(ui.useMouse);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void BuzzOnlyWhileTheStylusIsOnAndTheToggleHidesIt()
    {
        if (Isolated()) return;
        ZSpaceOn();
        zSpaceStylusController.use.RequestBuzz();
        // One buzz is a single pulse at half intensity with an on-period of 0.1.
        Assert.Equal(0.1f, Core.lastVibration.Value.OnPeriod);
        Assert.Equal(0.5f, Core.lastVibration.Value.Intensity);
        Assert.Equal(1, Core.lastVibration.Value.NumTimes);

        // The toggle acts at once: it is asserted without running a frame.
        NotificationCenter.DefaultCenter().PostNotification(null, "zSpaceStylusToggle", false);
        Assert.False(zSpaceStylus.use.gameObject.activeSelf);
        NotificationCenter.DefaultCenter().PostNotification(null, "zSpaceStylusToggle", true);
        Assert.True(zSpaceStylus.use.gameObject.activeSelf);

        // Clearing the last vibration lets the null check show that nothing was sent once
        // isUsingZSpace is false.
        Core.lastVibration = null;
        zSpaceController.isUsingZSpace = false;
        zSpaceStylusController.use.RequestBuzz();
        Assert.Null(Core.lastVibration);
    }

    /// <summary>An object that posts its NGUI input with its name ("PressOnBackground"), where the stylus points.</summary>
    void Target(string name, float distance)
    {
        // The target sits on the stylus ray at the given distance, so it is what the stylus hits,
        // and its name becomes the message suffix.
        Vector3 p = zSpaceStylus.use.stylusRay.GetPoint(distance);
        Run("new " + name,
            "add " + name + " BoxCollider",
            "add " + name + " PostInputNotification",
            "set " + name + " PostInputNotification.appendMessageWith On" + name,
            "set " + name + " Transform.position " + p.x + "," + p.y + "," + p.z,
            "frames 3");
    }

    [Fact]
    public void PressingTheBackgroundWithTheStylusBuzzes()
    {
        if (Isolated()) return;
        ZSpaceOn();
        OnWindows();
        Run("add FocusRoot/FocusCamera Stylus_BuzzOnBG");
        ZSpacePlatformMenuHidden();
        Target("Background", 8f);
        Run("set _VRRoot/ZCore(Clone) zSpace.Core.ZCore.stylusButtons true;false;false", "frames 3");
        Assert.NotNull(Core.lastVibration);

        Core.lastVibration = null;
        // The button is released first, so the next press is a new one. Anatomy, at 5, lies in
        // front of Background, at 8, so the ray hits it first and no buzz follows.
        Run("set _VRRoot/ZCore(Clone) zSpace.Core.ZCore.stylusButtons false;false;false", "frames 3");
        Target("Anatomy", 5f);
        Run("set _VRRoot/ZCore(Clone) zSpace.Core.ZCore.stylusButtons true;false;false", "frames 3");
        Assert.Null(Core.lastVibration);
    }
}
