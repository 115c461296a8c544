/*
 * Moves the anatomy root through notifications, slide transitions and a follower handle, and
 * checks that Bone1, at local x = 1 under the root, moves with it. Positions are compared with
 * Near, so small tween and float errors pass.
 */
using ObvoRa;
using UnityEngine;
using Xunit;

public class AnatomyRootTests : AnatomyScene
{
    /// <summary>The CA scene's anatomy root with one object of the model "Skull" at x = 1.</summary>
    void Root()
    {
        CAScene();
        Bone("Bone1", 1f);
        Settle();
    }

    [Fact]
    public void TheWholeModelMovesTurnsAndScalesWithItsRoot()
    {
        if (Isolated()) return;
        Root();

        Post("SetRootPosition", new Vector3(0f, 1f, 0f));
        Post("SetRootRotation", Quaternion.Euler(0f, 90f, 0f));
        Post("SetRootScale", new Vector3(2f, 2f, 2f));
        // With the root at (0,1,0), turned 90° about y and scaled by 2, Bone1's local (1,0,0)
        // becomes (0,0,-2) and is then lifted to (0,1,-2).
        Near(new Vector3(0f, 1f, -2f), Find(Bone1).transform.position);
        Assert.Same(Find("AnatomyRoot"), AnatomyRoot.use.gameObject);

        // The smooth reset runs for about a second: at 0.5 s y lies strictly between 1 and 0, and
        // after 1.1 s the root is back at the default pose and scale.
        AnatomyRoot.use.ResetAnatomyRoot_Smooth();
        Run("wait 0.5");
        Assert.InRange(Find("AnatomyRoot").transform.position.y, 0.05f, 0.95f);
        Run("wait 0.6");
        Near(new Vector3(1f, 0f, 0f), Find(Bone1).transform.position);
        Assert.Equal(new AnatomyRootData().rootScale, Find("AnatomyRoot").transform.localScale);
    }

    [Fact]
    public void SlidesTweenTheRootAndTheOldDefaultPoseMeansNone()
    {
        if (Isolated()) return;
        Root();
        var slide = new TransitionAnatomyState { transitionDuration = 1f };
        // as a saved slide holds it
        string xml = PelteTo.Utilities.Serialize(new AnatomyRootData(new Vector3(0f, 0f, 4f), Quaternion.identity, Vector3.one));
        // Round-tripping through Serialize and Deserialize gives the data as a saved slide loads
        // it.
        slide.finalState.anatomyRootData = PelteTo.Utilities.Deserialize<AnatomyRootData>(xml);

        Post("DoStateTransition", slide);
        Run("wait 0.5");
        // Half way through the one-second transition, z lies strictly between 0 and 4.
        Assert.InRange(Find("AnatomyRoot").transform.position.z, 0.5f, 3.5f);
        Run("wait 0.6");
        Near(new Vector3(0f, 0f, 4f), Find("AnatomyRoot").transform.position);

        // older sessions stored the root at (0, 0, 1.1) turned half round: that is the plain pose
        Run("frames 1");
        var old = new TransitionAnatomyState { doImmediate = true };
        // (0,1,0,0) is a 180° turn about y; with doImmediate set, this stored pose is expected to
        // be applied at once as position zero and identity rotation.
        old.finalState.anatomyRootData = new AnatomyRootData(new Vector3(0f, 0f, 1.1f), new Quaternion(0f, 1f, 0f, 0f), Vector3.one);
        Post("DoStateTransition", old);
        Near(Vector3.zero, Find("AnatomyRoot").transform.position);
        Assert.Equal(Quaternion.identity, Find("AnatomyRoot").transform.rotation);
    }

    [Fact]
    public void TurningAFollowerOfTheRootTurnsTheModelAroundTheFollower()
    {
        if (Isolated()) return;
        Root();
        Run("new Handle", "add Handle FollowTransform_AnatomyRoot", "frames 1");
        var handle = Get<FollowTransform_AnatomyRoot>("Handle");
        // The handle starts at Bone1's world position, x = 1.
        handle.InitializeAt(new Vector3(1f, 0f, 0f), Quaternion.identity);

        // A 180° turn about y around x = 1 swings the root from 0 to 2, while Bone1, one unit from
        // the root, lands at the pivot and stays at 1.
        handle.DoRotate(Vector3.up, 180f);

        Near(new Vector3(2f, 0f, 0f), Find("AnatomyRoot").transform.position);
        Near(new Vector3(1f, 0f, 0f), Find(Bone1).transform.position);
        // Translating the handle moves the root by the same vector, from (2,0,0) to (2,0,1).
        handle.DoTranslate(new Vector3(0f, 0f, 1f));
        Near(new Vector3(2f, 0f, 1f), Find("AnatomyRoot").transform.position);
    }
}
