using PelteTo;
using UnityEngine;
using Xunit;

// J192: the eye cameras take their place and their off-axis projection from VRController.
public class EyeCameraTests : StereoTest
{
    // The half-width of the zero-parallax plane at the focus distance, seen by the focus camera (fov 60, 16:9).
    static float HalfWidthAt(float distance) { return distance * Mathf.Tan(30f * Mathf.Deg2Rad) * 1920f / 1080f; }

    [Fact]
    public void EyeCamerasGetTheOffAxisProjectionOfTheFocusPlane()
    {
        if (Isolated()) return;
        VROn();

        Camera left = Get<Camera>("FocusRoot/FocusCamera/ZSLeftCamera");
        Camera right = Get<Camera>("FocusRoot/FocusCamera/ZSRightCamera");
        Matrix4x4 focus = Get<Camera>("FocusRoot/FocusCamera").projectionMatrix;
        // half the eye separation: 0.5 x ipd (0.2 x 0.2) x stereo effect 0.2 x 50 units per cm
        float e = 0.5f * 0.04f * 0.2f * 50f;
        Assert.True(left.enabled && right.enabled);
        Assert.Equal(-e, left.transform.localPosition.x, 4);
        Assert.Equal(e, right.transform.localPosition.x, 4);
        Assert.Equal(focus.m00, right.projectionMatrix.m00, 4);
        Assert.Equal(focus.m11, right.projectionMatrix.m11, 4);
        Assert.Equal(-e / HalfWidthAt(5f), right.projectionMatrix.m02, 4);
        Assert.Equal(e / HalfWidthAt(5f), left.projectionMatrix.m02, 4);
        Assert.Equal(-1f, right.projectionMatrix.m32);
    }

    [Fact]
    public void TheProjectionFollowsTheFocusDistanceAndStopsWithStereo()
    {
        if (Isolated()) return;
        VROn();
        Camera right = Get<Camera>("FocusRoot/FocusCamera/ZSRightCamera");
        float e = right.transform.localPosition.x;

        FocusCamera.use.SetDistance(10f, false);
        Run("frames 1");
        Assert.Equal(-e / HalfWidthAt(10f), right.projectionMatrix.m02, 4);

        VRController.use.enableStereoscopic = false;
        Run("frames 1");
        Assert.False(right.enabled);
        Assert.False(Get<Camera>("FocusRoot/FocusCamera/ZSLeftCamera").enabled);
    }
}
