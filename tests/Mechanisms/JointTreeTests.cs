/*
 * Builds a two-joint tree with scripted scene commands and reads it back as CSJointData. It
 * applies that data to a joint in another hierarchy and checks the rebuilt joint types, offsets
 * and the place of the jointless part. Finally it moves the rebuilt joints.
 */
using UnityEngine;
using Xunit;

public class JointTreeTests : MechanismTest
{
    [Fact]
    public void AJointTreeWrittenToDataIsRebuiltWithItsJointsAndParts()
    {
        if (Isolated()) return;
        // Base rotates and Arm translates. Gripper has no joint, so it is recorded as an object of
        // Arm rather than as a joint.
        Run("new Robot/Base/Arm/Gripper",
            "add Robot/Base CSJoint",
            "set Robot/Base CSJoint.jointType rotation",
            "set Robot/Base Transform.localPosition 2,0,0",
            "add Robot/Base/Arm CSJoint",
            "set Robot/Base/Arm CSJoint.jointType translation",
            "set Robot/Base/Arm Transform.localPosition 1,0,0.5",
            "new Copy/Joint",
            "new Copy/Gripper",
            "frames 1");
        CSJointData data = Get<CSJoint>("Robot/Base").GetMyData();
        Assert.Equal("Base", data.myName);
        Assert.Equal("Arm", data.subJoints[0].myName);
        Assert.Equal("Gripper", data.subJoints[0].myObjects[0]);
        // Arm's local x offset of 1 is stored as dh_A and its z offset of 0.5 as dh_D.
        Assert.Equal(1f, data.subJoints[0].dh_A);
        Assert.Equal(0.5f, data.subJoints[0].dh_D);

        Run("add Copy/Joint CSJoint", "frames 1");
        // Applying the data builds Copy/Base/Arm and moves the existing Copy/Gripper under Arm,
        // found again by its recorded name.
        Get<CSJoint>("Copy/Joint").ApplyData(data);
        Transform arm = Find("Copy/Base/Arm").transform;
        Assert.Equal(CSJoint.JointType.translation, arm.GetComponent<CSJoint>().jointType);
        Assert.Equal(new Vector3(2f, 0f, 0f), Find("Copy/Base").transform.localPosition);
        Assert.Equal(new Vector3(1f, 0f, 0.5f), arm.localPosition);
        Assert.Same(arm, Find("Copy/Base/Arm/Gripper").transform.parent);   // the part moved under its joint

        // turning the rebuilt base swings the arm; sliding the arm moves it along its axis
        Run("set Copy/Base CSJoint.myDisplacement 90", "set Copy/Base/Arm CSJoint.myDisplacement 0.25");
        // A displacement of 90 carries Base's offset of (2,0,0) to (0,2,0).
        Assert.True(Vector3.Distance(new Vector3(0f, 2f, 0f), Find("Copy/Base").transform.localPosition) < 0.001f);
        // Sliding Arm by 0.25 adds to its z offset: 0.5 becomes 0.75.
        Assert.True(Vector3.Distance(new Vector3(1f, 0f, 0.75f), arm.localPosition) < 0.001f);
    }
}
