using PelteTo;
using UnityEngine;
using Xunit;

// J206: the CAVE wall: the scene loads its session (the presenter makes its first slide); the fake wand input walks and homes; the wand presses, drags and moves the model.
public class CaveTests : SceneTest
{
    /// <summary>The CAVE level started, with a femur (content) under its anatomy root, 5 in front of the wand at the
    /// origin pointing along +z.</summary>
    void Cave()
    {
        host.StartLevel("CAVE");
        Run("new AnatomyRoot/Femur", "add AnatomyRoot/Femur BoxCollider",
            "add AnatomyRoot/Femur PostInputNotification",
            "set AnatomyRoot/Femur PostInputNotification.appendMessageWith OnAnatomy",
            "set AnatomyRoot/Femur Transform.position 0,0,5",
            "frames 1");
    }

    /// <summary>The tracker's part: the wand moves (nothing in the code drives it besides the fake input's buttons).</summary>
    void MoveWand(string position, string rotation = "0,0,0")
    {
        Run("set CAVE/Rig/Wand Transform.position " + position, "set CAVE/Rig/Wand Transform.rotation " + rotation, "frames 3");
    }

    [Fact]
    public void TheSceneLoadsItsSessionAndTheArrowsWalkAndHomeTheRig()
    {
        if (Isolated()) return;
        Cave();
        Run("wait 0.6");
        Assert.True(SessionManager.use.hasInitialSession);
        Assert.NotNull(Find("AnatomyRoot").GetComponent<CAVE_MimicWand>());
        Assert.NotNull(Find("AnatomyRoot").GetComponent<CAVE_ReplaceMovedAnatomy>());

        Run("key RightArrow", "frames 2", "key UpArrow", "frames 2", "key UpArrow", "frames 2");
        Transform rig = Find("CAVE/Rig").transform;
        Assert.True(Vector3.Distance(new Vector3(0.1f, 0f, 0.2f), rig.position) < 1e-4f);

        Run("gui \"Home Button\"", "wait 1");
        Assert.True(rig.position.magnitude < 1e-3f);
        NoExceptions();
    }

    [Fact]
    public void TheTriggerPressesWhatTheWandPointsAtAndDragsItAlong()
    {
        if (Isolated()) return;
        Cave();
        Run("wait 0.6");
        Transform femur = Find("AnatomyRoot/Femur").transform;
        Transform beam = Find("CAVE/Rig/Wand/Beam").transform;
        MoveWand("0,0,0.01");
        Assert.Same(femur, CAVE_Wand.use.lastHit.transform);
        Assert.Equal(4.49f / 2f, beam.localPosition.z, 3);

        Run("gui Trigger", "frames 3");
        Assert.Same(femur.gameObject, UICamera.GetTouch(20).pressed);
        Vector3 offset = femur.position - CAVE_Wand.use.transform.position;

        MoveWand("1,0.5,0.01");
        Assert.True(Vector3.Distance(femur.position - CAVE_Wand.use.transform.position, offset) < 1e-3f);

        Run("gui Trigger", "frames 3");
        MoveWand("3,0.5,0.01");
        Assert.True(Vector3.Distance(new Vector3(1f, 0.5f, 5f), femur.position) < 1e-3f);
        Assert.Null(CAVE_Wand.use.lastHit.transform);
    }

    [Fact]
    public void ButtonAMovesTheModelWithTheWandUntilHome()
    {
        if (Isolated()) return;
        Cave();
        Run("wait 0.6");
        Transform root = Find("AnatomyRoot").transform;

        Run("gui \"Button A\"", "frames 2");
        MoveWand("1,0,0", "0,90,0");
        Assert.Equal(new Vector3(1f, 0f, 0f), root.position);
        Assert.Equal(90f, root.eulerAngles.y, 3);

        Run("gui \"Button A\"", "frames 2");
        MoveWand("2,0,0");
        Assert.Equal(new Vector3(1f, 0f, 0f), root.position);

        Run("gui \"Home Button\"", "wait 2");
        Assert.True(root.position.magnitude < 1e-3f);
        Assert.True(Quaternion.Angle(Quaternion.identity, root.rotation) < 0.1f);
    }
}
