/*
 * Checks PositionandOrientationController and slide transitions. Posting SetPositionAndOrientation
 * for an ID moves that object and lists it as moved. Stick tweens the listed objects home and
 * empties the list, and Undo restores the pose. Posting DoStateTransition tweens each object in
 * the final state to its pose and the other moved objects home over transitionDuration. With
 * doImmediate set, the transition jumps at once.
 */
using System.Collections.Generic;
using PelteTo;
using UnityEngine;
using Xunit;

public class PoseTests : AnatomyScene
{
    /// <summary>
    /// Poses are in the parent's space, so positions are compared locally.
    /// </summary>
    static Vector3 At(string path) { return Find(path).transform.localPosition; }

    [Fact]
    public void AMovedObjectIsListedAndStickSendsItHomeWithUndo()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 2");
        Post("SetPositionAndOrientation", new PositionAndOrientationData("Skull\tBone1", new Vector3(-1f, 2f, 0f), Quaternion.Euler(0f, 90f, 0f)));
        Near(new Vector3(-1f, 2f, 0f), At(Bone1));
        Assert.True(PositionandOrientationController.use.IsMoved(Find(Bone1)));
        Assert.False(PositionandOrientationController.use.IsMoved(Find(Bone2)));
        Assert.Single(PositionandOrientationController.use.GetMovedObjects());

        // Bone2 is passed along with Bone1 but was never moved, so only Bone1 has a pose to undo.
        PositionandOrientationController.use.Stick(new List<GameObject> { Find(Bone1), Find(Bone2) });
        Run("frames 10");
        // After ten frames Bone1 has left its pose without reaching home, which shows a tween
        // rather than a jump.
        Assert.NotEqual(new Vector3(-1f, 2f, 0f), At(Bone1));
        Run("wait 1");
        Near(new Vector3(-1f, 0f, 0f), At(Bone1));
        Assert.True(Quaternion.Angle(Quaternion.identity, Find(Bone1).transform.localRotation) < 0.1f);
        Assert.Empty(PositionandOrientationController.use.GetMovedObjects());
        // Stick's temporary "StickFollowTransform" object is gone once the tween ends.
        Assert.Null(GameObject.Find("StickFollowTransform"));

        Click("UI Root/Toolbar/Undo");
        Near(new Vector3(-1f, 2f, 0f), At(Bone1));
    }

    [Fact]
    public void SlidesTweenObjectsToTheirPosesAndTheOthersHome()
    {
        if (Isolated()) return;
        Scene();
        Run("frames 2");
        Post("SetPositionAndOrientation", new PositionAndOrientationData("Skull\tBone2", new Vector3(1f, 0f, 3f), Quaternion.identity));
        var slide = new TransitionAnatomyState { transitionDuration = 1f };
        slide.finalState.positionAndOrientations.Add(new PositionAndOrientationData("Skull\tBone1", new Vector3(-1f, 4f, 0f), Quaternion.identity));

        Post("DoStateTransition", slide);
        Run("wait 0.5");
        // Halfway through the 1 s slide, Bone1 is between y = 0 and y = 4 and Bone2 between z = 3
        // and z = 0.
        Assert.InRange(At(Bone1).y, 0.5f, 3.5f);
        Assert.InRange(At(Bone2).z, 0.5f, 2.5f);
        Run("wait 0.6");
        Near(new Vector3(-1f, 4f, 0f), At(Bone1));
        // Bone2 is absent from the final state, so it goes back to its home (1,0,0).
        Near(new Vector3(1f, 0f, 0f), At(Bone2));

        Run("frames 1");
        Post("DoStateTransition", new TransitionAnatomyState { doImmediate = true });
        // An empty final state with doImmediate sends Bone1 home with no waiting.
        Near(new Vector3(-1f, 0f, 0f), At(Bone1));
    }
}
