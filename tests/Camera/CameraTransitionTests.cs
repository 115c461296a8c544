/*
 * Checks that a posted "DoStateTransition" carrying a TransitionAnatomyState, or a posted
 * "DoCameraTransition" carrying FocusCameraData, glides the focus camera to the target pose in
 * about two seconds, and that a state marked doImmediate lands on its target. Each test starts
 * from the settled CA scene, where the camera looks at the origin from distance 5. It then checks
 * the pose once halfway through and again after the move has finished.
 */
using PelteTo;
using UnityEngine;
using Xunit;

public class CameraTransitionTests : AnatomyScene
{
    /// <summary>
    /// A property, so FocusCamera.use is read again on every access rather than captured once.
    /// </summary>
    static FocusCamera cam { get { return PelteTo.FocusCamera.use; } }

    static FocusCameraData View(Vector3 focus, float yaw, float distance)
    {
        // Builds a level view turned only about the vertical axis. Version 1 marks data whose
        // rotation is carried in focusRot.
        return new FocusCameraData { version = 1, focusPos = focus, focusRot = Quaternion.Euler(0f, yaw, 0f), distance = distance };
    }

    void Transition()
    {
        CAScene();
        Settle();
    }

    [Fact]
    public void ASlideTakesTheCameraToItsViewInTwoSeconds()
    {
        if (Isolated()) return;
        Transition();
        var slide = new TransitionAnatomyState();
        slide.finalState.focusCamData = View(new Vector3(4f, 0f, 0f), 90f, 15f);

        Post("DoStateTransition", slide);
        Run("wait 1");
        // Halfway check after one of the two seconds: x goes from 0 to 4, so about 2, and the
        // distance goes from 5 to 15, so about 10. The wide ranges allow for easing.
        Assert.InRange(cam.focusPoint.x, 1.5f, 2.5f);
        Assert.InRange(cam.distance, 9f, 11f);
        // By 2.1 seconds in all, the glide has ended and the pose must match the target closely.
        Run("wait 1.1");
        Assert.True(Vector3.Distance(new Vector3(4f, 0f, 0f), cam.focusPoint) < 0.001f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), cam.focusRotation) < 0.1f);
        Assert.Equal(15f, cam.distance, 3);

        // The immediate state is checked with exact equality after 30 frames, with no halfway
        // check.
        var immediate = new TransitionAnatomyState { doImmediate = true };
        immediate.finalState.focusCamData = View(Vector3.zero, 0f, 5f);
        Post("DoStateTransition", immediate);
        Run("frames 30");
        Assert.Equal(Vector3.zero, cam.focusPoint);
        Assert.Equal(5f, cam.distance, 3);
    }

    [Fact]
    public void TheRestoreButtonsCameraTransitionMovesTheCameraToo()
    {
        if (Isolated()) return;
        Transition();

        Post("DoCameraTransition", View(new Vector3(0f, 3f, 0f), 180f, 9f));
        Run("wait 1");
        // The focus point moves from y 0 to y 3, so after one second it should sit between 1 and
        // 2.
        Assert.InRange(cam.focusPoint.y, 1f, 2f);
        Run("wait 1.1");
        Assert.True(Vector3.Distance(new Vector3(0f, 3f, 0f), cam.focusPoint) < 0.001f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 180f, 0f), cam.focusRotation) < 0.1f);
        Assert.Equal(9f, cam.distance, 3);
    }
}
