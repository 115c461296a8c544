/*
 * Exercises the focus camera's own controls. These are a smooth distance change stepped once per
 * frame and clamped to the range 1 to 40, and distancePercent mapped onto that range. They also
 * cover a reset to the current reset view, an XML round trip of focusCameraData, and the
 * conversion of version 0 data.
 */
using PelteTo;
using UnityEngine;
using Xunit;

public class FocusCameraTests : AnatomyScene
{
    static FocusCamera cam { get { return PelteTo.FocusCamera.use; } }

    [Fact]
    public void ASmoothDistanceChangeMovesTheCameraAStepAFrameUpToTheLimit()
    {
        if (Isolated()) return;
        CAScene();
        Settle();
        Assert.Equal(5f, cam.distance);
        // One frame of a smooth SetDistance moves the distance by this much.
        float step = cam.range * cam.speed;

        cam.SetDistance(60f, true);
        Run("frames 1");
        Assert.Equal(5f + step, cam.distance, 3);
        // The camera object sits behind its parent along local −z, at minus the distance.
        Assert.Equal(-(5f + step), Find(Cam).transform.localPosition.z, 3);
        Run("frames 20");
        // The request for 60 stops at the upper limit of 40.
        Assert.Equal(40f, cam.distance);

        cam.SetDistance(0f, false);
        // A distance of 0 clamps to the lower limit of 1, which is 0 percent.
        Assert.Equal(1f, cam.distance);
        Assert.Equal(0f, cam.distancePercent);
        cam.distancePercent = 0.5f;
        Run("frames 10");
        // Half of the range 1 to 40 gives 1 + 0.5 × 39 = 20.5.
        Assert.Equal(20.5f, cam.distance, 3);
    }

    [Fact]
    public void ResetGoesToTheCurrentResetViewAndTheDataRoundTrips()
    {
        if (Isolated()) return;
        CAScene();
        Settle();
        cam.focusPoint = new Vector3(1f, 2f, 3f);
        cam.focusRotation = Quaternion.Euler(10f, 20f, 0f);
        cam.SetDistance(12f, false);

        // The current pose is saved as XML here so it can be restored after the reset.
        string xml = Utilities.Serialize(cam.focusCameraData);
        // The reset rotation is given as Euler angles in a Vector3.
        cam.SetCurrentResetCameraData(new Vector3(0f, 1f, 0f), new Vector3(0f, 90f, 0f), 8f);
        cam.ResetCamera();
        Run("frames 10");
        // The focus point is the position of the FocusRoot object.
        Assert.Equal(new Vector3(0f, 1f, 0f), Find("FocusRoot").transform.position);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), cam.focusRotation) < 0.01f);
        Assert.Equal(8f, cam.distance);

        // Assigning deserialized data restores the pose saved before the reset.
        cam.focusCameraData = Utilities.Deserialize<FocusCameraData>(xml);
        Run("frames 10");
        Assert.True(Vector3.Distance(new Vector3(1f, 2f, 3f), cam.focusPoint) < 0.001f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(10f, 20f, 0f), cam.focusRotation) < 0.01f);
        Assert.Equal(12f, cam.distance, 3);

        // old data without a rotation keeps its heading and azimuth
        var old = new FocusCameraData { version = 0 };
#pragma warning disable 618
        old.heading = 30f;
        old.azimuth = 15f;
#pragma warning restore 618
        // Version 0 data is converted by UpdateData: azimuth 15 becomes the pitch and heading 30
        // becomes the yaw, giving Euler(15, 30, 0).
        Assert.True(Quaternion.Angle(Quaternion.Euler(15f, 30f, 0f), cam.UpdateData(old).focusRot) < 0.01f);

        // After the reset data is cleared, the default view returns: distance 5 and yaw 180.
        cam.ResetCurrentCameraData();
        cam.ResetCamera();
        Run("frames 10");
        Assert.Equal(5f, cam.distance);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 180f, 0f), cam.focusRotation) < 0.01f);
    }
}
