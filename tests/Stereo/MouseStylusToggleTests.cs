/*
 * Sets up a stylus and a 3-D mouse with the stereo platform chosen, plus a Mouse3D_Stylus_Toggle
 * whose two buttons call it through UIButtonMessage. The focus camera's culling mask shows which
 * device is active, since the toggle's two masks are distinct single bits. One test clicks each
 * button and checks the mouse controller, the stylus object, the mask and which button is shown.
 * The other switches the platform to VR, to desktop and back, and checks that the toggle resets
 * while VR keeps its mouse on.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J199: on zSpace the user switches between the 3-D mouse and the stylus with two buttons.
public class MouseStylusToggleTests : StereoTest
{
    /// <summary>
    /// Two distinct bits, so an equality check on cullingMask tells which of the toggle's masks was
    /// applied.
    /// </summary>
    const int MouseMask = 1 << 3, StylusMask = 1 << 4;

    /// <summary>zSpace chosen with the menu hidden, and the toggle with its "mouse on" and "mouse off" buttons.</summary>
    void ZSpaceWithToggle()
    {
        GraphicsCanDoStereo();
        Scene();
        StylusPrefab();
        Mouse3DPrefab();
        Run("new Platform", "add Platform ApplyPlatformHardwareSettings",
            "new Toggle/MouseOn", "new Toggle/MouseOff",
            "add Toggle Mouse3D_Stylus_Toggle",
            "set Toggle Mouse3D_Stylus_Toggle.buttonToTurnOn #Toggle/MouseOn",
            "set Toggle Mouse3D_Stylus_Toggle.buttonToTurnOff #Toggle/MouseOff");
        // Each button's function name is Click followed by the button's object name, so MouseOn
        // calls ClickMouseOn on the toggle.
        foreach (string button in new[] { "MouseOn", "MouseOff" })
            Run("add Toggle/" + button + " UIButtonMessage",
                "set Toggle/" + button + " UIButtonMessage.target #Toggle",
                "set Toggle/" + button + " UIButtonMessage.functionName Click" + button);
        var toggle = Get<Mouse3D_Stylus_Toggle>("Toggle");
        // The masks are set on the component after it is added and before the frames that let it
        // start.
        toggle.maskForMouse = MouseMask;
        toggle.maskForStylus = StylusMask;
        Run("frames 3");
        // The stereo display platform is chosen last, once the toggle exists and has run its start
        // frames.
        ZSpacePlatformMenuHidden();
    }

    [Fact]
    public void TheButtonsSwitchBetweenTheMouseAndTheStylus()
    {
        if (Isolated()) return;
        ZSpaceWithToggle();
        Camera focus = Get<Camera>("FocusRoot/FocusCamera");
        Assert.True(Find("Toggle/MouseOn").activeSelf);
        Assert.False(Find("Toggle/MouseOff").activeSelf);
        // Before any click the stylus is in use: its mask is on the camera and only the MouseOn
        // button is shown.
        Assert.Equal(StylusMask, focus.cullingMask);

        Run("send Toggle/MouseOn OnClick", "frames 3");
        Assert.True(Mouse3DController.use.enable3DMouse);
        Assert.True(Find("_VRRoot/Mouse3D(Clone)").GetComponent<Mouse3D>().mouse3DIsActive);
        Assert.True(Mouse3DController.use.customInput.enabled);
        Assert.False(zSpaceStylus.use.gameObject.activeSelf);
        Assert.Equal(MouseMask, focus.cullingMask);
        Assert.False(Find("Toggle/MouseOn").activeSelf);
        Assert.True(Find("Toggle/MouseOff").activeSelf);

        Run("send Toggle/MouseOff OnClick", "frames 3");
        Assert.False(Mouse3DController.use.enable3DMouse);
        Assert.False(Find("_VRRoot/Mouse3D(Clone)").activeSelf);
        Assert.True(zSpaceStylus.use.gameObject.activeSelf);
        Assert.Equal(StylusMask, focus.cullingMask);
        Assert.True(Find("Toggle/MouseOn").activeSelf);
    }

    [Fact]
    public void LeavingZSpaceResetsTheToggleAndVRKeepsItsMouse()
    {
        if (Isolated()) return;
        ZSpaceWithToggle();
        Run("send Toggle/MouseOn OnClick", "frames 3");

        // Going to VR with the mouse on hides both buttons, clears zSpaceMouseState and puts the
        // stylus mask back, yet leaves the 3-D mouse enabled.
        Run("send _ControllerRoot SetPlatformToVR", "frames 3");
        Assert.False(Find("Toggle/MouseOn").activeSelf);
        Assert.False(Find("Toggle/MouseOff").activeSelf);
        Assert.False(Get<Mouse3D_Stylus_Toggle>("Toggle").zSpaceMouseState);
        Assert.Equal(StylusMask, Get<Camera>("FocusRoot/FocusCamera").cullingMask);
        Assert.True(Mouse3DController.use.enable3DMouse);

        Run("send _ControllerRoot SetPlatformToDesktop", "frames 3");
        Assert.False(Mouse3DController.use.enable3DMouse);

        // back on zSpace the toggle offers the mouse again
        ZSpacePlatformMenuHidden();
        Assert.True(Find("Toggle/MouseOn").activeSelf);
        Assert.False(Find("Toggle/MouseOff").activeSelf);
        Assert.False(Mouse3DController.use.enable3DMouse);
    }
}
