/*
 * Checks that VRController builds the stereo rig from the ZCore prefab when enableStereoscopic is
 * set and canDoVR is true, sizing it to the focus camera's distance. It also checks that the
 * stereo effect is applied from the settings file and saved back, and that each platform message
 * sets the cameras, the rig and the NGUI click threshold. Without the graphics check, the same
 * request is turned back and the desktop camera values stay.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J191: VRController builds the zSpace stereo rig and keeps its parameters.
public class StereoRigTests : StereoTest
{
    [Fact]
    public void EnablingStereoLoadsTheZCoreRigScaledToTheFocusDistance()
    {
        if (Isolated()) return;
        GraphicsCanDoStereo();
        Scene();
        Run("frames 2");
        // Stereo is requested only after two start-up frames, and the rig appears one frame later.
        VRController.use.enableStereoscopic = true;
        Run("frames 1");

        Assert.NotNull(Find("_VRRoot/ZCore(Clone)/StereoRig/LeftCamera").GetComponent<zSpaceFocusCamera>());
        Assert.NotNull(Find("_VRRoot/ZCore(Clone)").GetComponent<FlipEyes_F5>());
        Assert.True(VRController.use.zCore.EnableStereo);
        // the focus camera sits 5 in front of its focus; the rig's camera offset is 0.41 m from the display
        float offset = new Vector3(0f, 0.345f, -0.222f).magnitude;
        // The offset is sqrt(0.345² + 0.222²), about 0.4103, so viewerScale is about 12.19, and
        // the near plane grows with it from 0.1 to about 1.22.
        Assert.Equal(5f / offset, VRController.use.viewerScale, 3);
        Assert.Equal(0.1f * 5f / offset, Get<Camera>("FocusRoot/FocusCamera").nearClipPlane, 3);
        // No settings file has been written, so the effect shown is 0.2.
        Assert.Equal(0.2f, VRController.use.stereoEffect, 4);
        Assert.True(FocusCamera.use.externalFocusUpdate);
    }

    [Fact]
    public void WithoutTheGraphicsCheckStereoStaysOff()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 2");

        VRController.use.enableStereoscopic = true;
        VRController.use.stereoEffect = 0.5f;
        Run("frames 1");

        // The request itself is cleared, not just ignored, and the effect set to 0.5 falls back to
        // 0.
        Assert.False(VRController.use.enableStereoscopic);
        Assert.Null(VRController.use.zCore);
        Assert.Equal(0f, VRController.use.stereoEffect);
        Assert.Equal(1f, VRController.use.viewerScale);
        // the desktop camera
        Assert.Equal(23.5f, Get<Camera>("FocusRoot/FocusCamera").fieldOfView);
        Assert.Equal(0.1f, Get<Camera>("FocusRoot/FocusCamera").nearClipPlane);
    }

    [Fact]
    public void TheStereoEffectIsAppliedFromTheSettingsFileAndSavedPerDisplay()
    {
        if (Isolated()) return;
        GraphicsCanDoStereo();
        Scene();
        Run("frames 1");
        string file = PathManager.use.deviceApplicaitonData + "/vrSettings.xml";
        // Both values are written so the test can show that this platform reads effect and that
        // saving leaves effect_zSpace as it was.
        Utilities.SerializeToFile(new VRController.VRSettingsClass { effect = 0.7f, effect_zSpace = 0.3f }, file);

        VRController.use.enableStereoscopic = true;
        Run("frames 1");
        Assert.Equal(0.7f, VRController.use.stereoEffect, 4);
        // Ipd is the effect times 0.2: 0.7 gives 0.14.
        Assert.Equal(0.7f * 0.2f, VRController.use.zCore.Ipd, 4);

        // A notification with 0.5 sets Ipd to 0.1 and rewrites the file, keeping effect_zSpace at
        // 0.3.
        NotificationCenter.DefaultCenter().PostNotification(null, "VR_SetStereoEffect", 0.5f);
        Run("frames 1");

        Assert.Equal(0.1f, VRController.use.zCore.Ipd, 4);
        var saved = Utilities.DeserializeFromFile<VRController.VRSettingsClass>(file);
        Assert.Equal(0.5f, saved.effect, 4);
        Assert.Equal(0.3f, saved.effect_zSpace, 4);
    }

    [Fact]
    public void EachPlatformSetsItsCamerasAndClickThreshold()
    {
        if (Isolated()) return;
        GraphicsCanDoStereo();
        Scene();
        Run("frames 2");
        VRController.use.enableStereoscopic = true;
        Run("frames 2");

        // Each SetPlatformTo message goes to _ControllerRoot and takes effect within one frame.
        Run("send _ControllerRoot SetPlatformToDesktop", "frames 1");
        Camera focus = Get<Camera>("FocusRoot/FocusCamera");
        Assert.Equal(23.5f, focus.fieldOfView);
        Assert.Equal(200f, focus.farClipPlane);
        Assert.Equal(10f, Get<UICamera>("FocusRoot/FocusCamera").mouseClickThreshold);
        // On desktop the rig is inactive and neither eye camera is on.
        Assert.False(Find("_VRRoot/ZCore(Clone)/StereoRig").activeSelf);
        Assert.False(Get<CAVR_Eye>("FocusRoot/FocusCamera/ZSLeftCamera").enableCamera);
        Assert.False(Get<Camera>("FocusRoot/FocusCamera/ZSRightCamera").enabled);

        Run("send _ControllerRoot SetPlatformToZSpace", "frames 1");
        Assert.True(Find("_VRRoot/ZCore(Clone)/StereoRig").activeSelf);
        // zSpace raises the click threshold to 50. VR drops it back to 10 and turns the right eye
        // camera on.
        Assert.Equal(50f, Get<UICamera>("FocusRoot/FocusCamera").mouseClickThreshold);
        Assert.False(Get<CAVR_Eye>("FocusRoot/FocusCamera/ZSLeftCamera").enableCamera);

        Run("send _ControllerRoot SetPlatformToVR", "frames 1");
        Assert.False(Find("_VRRoot/ZCore(Clone)/StereoRig").activeSelf);
        Assert.Equal(10f, Get<UICamera>("FocusRoot/FocusCamera").mouseClickThreshold);
        Assert.True(Get<Camera>("FocusRoot/FocusCamera/ZSRightCamera").enabled);
    }
}
