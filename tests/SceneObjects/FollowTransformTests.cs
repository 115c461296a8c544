/*
 * Checks two ways of moving objects relative to something else. A FollowTransform_Anatomy mover
 * carries a follower list through a rotation and then a translation. An OriginalPosition component
 * tweens its object by an offset from its home and re-applies that offset when its parent
 * reference moves. Each test first returns if Isolated() says so, then builds its scene through
 * the AnatomyScene helpers.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FollowTransformTests : AnatomyScene
{
    [Fact]
    public void ObjectsFollowingAMoverTurnAndShiftWithItKeepingTheirOffsets()
    {
        if (Isolated()) return;
        Scene();
        // the scene's mover (the Zoom tool's peeling moves objects with it)
        var mover = Get<FollowTransform_Anatomy>("CameraTools/Peel");
        mover.SetFollowerList(new List<GameObject> { Find(Bone1), Find(Bone2) });
        mover.InitializeAt(Vector3.zero, Quaternion.identity);

        // Turning 90° about the up axis through the mover's origin sends Bone1 from x = -1 to
        // (0,0,1) and Bone2 from x = 1 to (0,0,-1), and it turns the followers with the mover.
        mover.DoRotate(Vector3.up, 90f);
        Near(new Vector3(0f, 0f, 1f), Find(Bone1).transform.position);
        Near(new Vector3(0f, 0f, -1f), Find(Bone2).transform.position);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), Find(Bone1).transform.rotation) < 0.1f);

        // The followers keep their offsets, so lifting the mover by 2 lifts Bone1 from (0,0,1) to
        // (0,2,1).
        mover.DoTranslate(new Vector3(0f, 2f, 0f));
        Near(new Vector3(0f, 2f, 1f), Find(Bone1).transform.position);
        Assert.Equal(2, mover.followingMe.Count);
        // Objects carried by the mover count as moved for the position controller.
        Assert.True(PositionandOrientationController.use.IsMoved(Find(Bone2)));
    }

    [Fact]
    public void AnObjectMovesRelativeToItsHomeAndKeepsThatWhenItsReferenceMoves()
    {
        if (Isolated()) return;
        Run("new Rig/Part", "set Rig/Part Transform.localPosition 1,0,0", "add Rig/Part OriginalPosition", "frames 1");
        var part = Get<OriginalPosition>("Rig/Part");

        // The target is an offset from home, so home (1,0,0) plus (0,2,0) ends at (1,2,0) after
        // the 1 s tween.
        part.MoveMeTo(new Vector3(0f, 2f, 0f), 1f, false);
        Run("wait 0.5");
        Assert.InRange(part.transform.position.y, 0.2f, 1.8f);
        Run("wait 0.6");
        Near(new Vector3(1f, 2f, 0f), part.transform.position);

        // a move given in world space is turned into one from home
        part.MoveMeTo(new Vector3(1f, 0f, 3f), 0.5f, true);
        Run("wait 0.6");
        // The world point (1,0,3) minus the home (1,0,0), with Rig still at the origin, leaves
        // (0,0,3) stored as the offset from home.
        Near(new Vector3(0f, 0f, 3f), part.GetReferencedPosition());

        Find("Rig").transform.position = new Vector3(0f, 5f, 0f);
        // Re-applying the stored offset under Rig lifted to y = 5 gives (1,5,3).
        part.ReferenceHasMoved();
        Near(new Vector3(1f, 5f, 3f), part.transform.position);

        part.MoveMeHome(0.5f);
        Run("wait 0.6");
        Near(new Vector3(1f, 5f, 0f), part.transform.position);
    }
}
