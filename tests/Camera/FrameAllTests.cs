/*
 * Checks that framing the current bounding box glides the camera to fit the visible bones and
 * stores that fit as the reset view. A later ResetCamera then returns to that fit rather than to
 * the default distance.
 */
using System.Collections.Generic;
using PelteTo;
using UnityEngine;
using Xunit;

public class FrameAllTests : AnatomyScene
{
    static FocusCamera cam { get { return PelteTo.FocusCamera.use; } }

    [Fact]
    public void TheCameraEasesToFitTheVisibleAnatomyAndMakesThatTheResetView()
    {
        if (Isolated()) return;
        Scene();
        Bone("Bone3", 9f);
        // Bone2 is moved up to (1, 2, 0), so the box is not centred on the origin.
        Run("set AnatomyRoot/Skull/Bone2 Transform.localPosition 1,2,0", "frames 2");
        // Bone3 is given alpha 0 so that it falls outside the box of visible anatomy.
        AppearanceController.use.SetAlpha(0f, new List<GameObject> { Find("AnatomyRoot/Skull/Bone3") });

        // what the collection loader does once the models are in
        AllObjectsBoundingBox.use.FocusCameraOnCurrentBoundingBox();
        Run("wait 1");
        // Mid-glide check: the focus is on its way from y 0 to y 1.
        Assert.InRange(cam.focusPoint.y, 0.1f, 0.9f);
        Run("wait 1.1");

        // the box around both visible bones: centre (0, 1, 0), half height 1.5
        float fit = 5.629f * 1.5f + 0.223f;
        Assert.True(Vector3.Distance(new Vector3(0f, 1f, 0f), cam.focusPoint) < 0.001f, cam.focusPoint.ToString());
        Assert.Equal(fit, cam.distance, 3);
        // The fitted distance and centre become the current reset view.
        Assert.Equal(fit, cam.currentResetDistance, 3);
        Assert.Equal(new Vector3(0f, 1f, 0f), cam.currentResetPosition);

        cam.SetDistance(20f, false);
        cam.focusPoint = Vector3.zero;
        // The camera is moved away first, so the reset must travel back to the fitted distance.
        cam.ResetCamera();
        Run("frames 10");
        Assert.Equal(fit, cam.distance, 3);
    }
}
