/*
 * Covers camera helpers that react to VRController's stereo flag. The first test gives a world
 * camera fixed clip planes and two single-bit cull masks. It checks that turning stereo on
 * multiplies both clip planes by viewerScale, gives ZViewCamera the scaled far plane and switches
 * the mask, and that turning it off restores the mono mask. The second shows a focus point change
 * waiting one frame for the stereo render, and setVRFlag with vrEnabled false keeping the core's
 * stereo off. It also shows the move becoming immediate once the stereo camera component is
 * removed.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J202: clip planes scaled with the viewer scale, stereo or mono culling, focus moves applied at the stereo render, the stereo flag.
public class StereoCameraHelperTests : StereoTest
{
    [Fact]
    public void ClipPlanesFollowTheViewerScaleAndCullingTheStereoState()
    {
        if (Isolated()) return;
        GraphicsCanDoStereo();
        Scene();
        Run("new ZViewCamera", "add ZViewCamera Camera",
            "new WorldCamera", "add WorldCamera Camera",
            "set WorldCamera Camera.nearClipPlane 0.5", "set WorldCamera Camera.farClipPlane 100",
            "add WorldCamera AdjustClippingPlanesToWorldScale",
            "set WorldCamera AdjustClippingPlanesToWorldScale.zvCam #ZViewCamera",
            "add WorldCamera SetCameraCullLayers");
        var cull = Get<SetCameraCullLayers>("WorldCamera");
        // Distinct bits, so each cullingMask check tells mono from stereo.
        cull.maskOnMono = 1 << 1;
        cull.maskOnStereo = 1 << 2;
        Run("frames 2");
        Camera world = Get<Camera>("WorldCamera");
        Assert.Equal(1 << 1, world.cullingMask);

        VRController.use.enableStereoscopic = true;
        Run("frames 1");
        float scale = VRController.use.viewerScale;
        // A scale above 10 keeps the scaled planes well apart from the originals; a near plane of
        // 0.5 becomes 0.5 x scale.
        Assert.True(scale > 10f);
        Assert.Equal(1 << 2, world.cullingMask);
        Assert.Equal(0.5f * scale, world.nearClipPlane, 3);
        Assert.Equal(100f * scale, world.farClipPlane, 2);
        Assert.Equal(100f * scale, Get<Camera>("ZViewCamera").farClipPlane, 2);

        VRController.use.enableStereoscopic = false;
        Run("frames 1");
        Assert.Equal(1 << 1, world.cullingMask);
    }

    [Fact]
    public void FocusMovesWaitForTheStereoRenderAndTheFlagTurnsStereoOff()
    {
        if (Isolated()) return;
        GraphicsCanDoStereo();
        Scene();
        Run("add Prefabs/ZCore setVRFlag", "set Prefabs/ZCore setVRFlag.vrEnabled false", "frames 2");
        VRController.use.enableStereoscopic = true;

        FocusCamera.use.focusPoint = new Vector3(1f, 0f, 0f);
        // Right after the assignment the focus root has not moved; the move lands in the next
        // frame's stereo render.
        Assert.Equal(Vector3.zero, Find("FocusRoot").transform.position);
        Run("frames 1");
        Assert.Equal(new Vector3(1f, 0f, 0f), Find("FocusRoot").transform.position);
        Assert.False(Core.IsStereoEnabled());

        // without the stereo camera the focus moves at once
        Object.Destroy(Find("_VRRoot/ZCore(Clone)/StereoRig/LeftCamera").GetComponent<zSpaceFocusCamera>());
        // Destroy takes effect at the end of the frame, so one frame passes before the next move
        // is tried.
        Run("frames 1");
        FocusCamera.use.focusPoint = new Vector3(2f, 0f, 0f);
        Assert.Equal(new Vector3(2f, 0f, 0f), Find("FocusRoot").transform.position);
    }
}
