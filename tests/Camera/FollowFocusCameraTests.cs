/*
 * Checks that an object carrying FollowFocusCamera copies the focus camera's world position and
 * rotation each frame. Before any focus camera exists, the follower stays at the origin.
 */
using PelteTo;
using UnityEngine;
using Xunit;

public class FollowFocusCameraTests : AnatomyScene
{
    [Fact]
    public void AFollowerTakesTheFocusCamerasPoseEveryFrame()
    {
        if (Isolated()) return;
        Run("new Follower", "add Follower FollowFocusCamera", "frames 2");
        Assert.Equal(Vector3.zero, Find("Follower").transform.position);

        CAScene();
        Run("frames 1");
        PelteTo.FocusCamera.use.focusRotation = Quaternion.Euler(0f, 90f, 0f);
        PelteTo.FocusCamera.use.SetDistance(10f, false);
        Run("frames 1");

        Transform follower = Find("Follower").transform;
        // The camera sits 10 units behind the focus along its local −z. Yaw 90 turns that
        // direction onto world −x, giving (−10, 0, 0).
        Assert.True(Vector3.Distance(new Vector3(-10f, 0f, 0f), follower.position) < 0.001f, follower.position.ToString());
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), follower.rotation) < 0.01f);
    }
}
