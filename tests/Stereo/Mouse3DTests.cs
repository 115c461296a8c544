using PelteTo;
using UnityEngine;
using Xunit;

// J198: the 3-D mouse: the cursor on the stereo display plane and NGUI input through it (touches 20-22).
public class Mouse3DTests : StereoTest
{
    /// <summary>The VR platform (the start-up choice where the graphics can do stereo), the focus menu hidden.</summary>
    void VRWithMouse3D()
    {
        GraphicsCanDoStereo();
        Scene();
        Mouse3DPrefab();
        Run("new Platform", "add Platform ApplyPlatformHardwareSettings", "frames 2",
            "set FocusMenu FocusPanelLogic.FocusMenuManager.state hidden", "frames 2");
    }

    [Fact]
    public void TheMouseDrivesNGUIThroughTheDisplayPlane()
    {
        if (Isolated()) return;
        VRWithMouse3D();
        NGUIButton("Button", new Vector3(1f, 0.5f, 0f));
        Vector3 screen = Get<Camera>("FocusRoot/FocusCamera").WorldToScreenPoint(new Vector3(1f, 0.5f, 0f));
        Run("mouse " + screen.x + " " + screen.y, "frames 3");

        Assert.True(Mouse3DController.use.enable3DMouse);
        Assert.False(Get<UICamera>("FocusRoot/FocusCamera").useMouse);
        Assert.Equal("btn_hover", Get<UISprite>("Button").spriteName);
        Assert.Same(Find("Button"), Mouse3DController.use.GetLastHitGO());
        Assert.Equal(-0.5f, Mouse3DController.use.GetMousePos().z, 3);

        Run("mouse " + screen.x + " " + screen.y + " 0 down", "frames 2");
        Assert.Equal("btn_down", Get<UISprite>("Button").spriteName);
        Run("mouse " + screen.x + " " + screen.y + " 0 up", "frames 2");
        Assert.True(Get<UIToggle>("Button").value);
        Assert.True(CAButtonType.IsPrimary(20));
    }

    [Fact]
    public void TheCursorLiesOnThePlaneOrTheHitAndFacesTheCamera()
    {
        if (Isolated()) return;
        VRWithMouse3D();
        Transform cursor = Find("_VRRoot/Mouse3D(Clone)").transform;
        Vector3 camera = Find("FocusRoot/FocusCamera").transform.position;

        // over the background (the scene's collider behind everything) the cursor rests on the display plane at the focus
        Run("new Background", "add Background BoxCollider", "set Background Transform.position 0,0,50", "set Background Transform.localScale 1000,1000,1");
        Find("Background").layer = LayerMask.NameToLayer("Background");
        Run("mouse 1400 800", "frames 3");
        Assert.Equal(0f, cursor.position.z, 3);
        Assert.True(cursor.position.x > 0.5f);
        Assert.True(Vector3.Angle(cursor.forward, camera - cursor.position) < 0.1f);

        NGUIButton("Femur", new Vector3(-1f, -0.5f, -1f));
        Vector3 screen = Get<Camera>("FocusRoot/FocusCamera").WorldToScreenPoint(new Vector3(-1f, -0.5f, -1f));
        Run("mouse " + screen.x + " " + screen.y, "frames 3");
        Assert.Equal(-1.5f, cursor.position.z, 3);
        Assert.True(Vector3.Angle(cursor.forward, camera - cursor.position) < 0.1f);
        Assert.Equal(cursor.position.z, Mouse3DController.use.GetMouseDepth(), 3);

        // the focus menu shown gives the mouse back to NGUI
        Run("set FocusMenu FocusPanelLogic.FocusMenuManager.state shown", "frames 1");
        Assert.True(Get<UICamera>("FocusRoot/FocusCamera").useMouse);
        Assert.False(Mouse3DController.use.customInput.enabled);
    }
}
