/*
 * Exercises callouts, which are labels joined to an object by a leader line. Input comes through
 * posted messages, the Mark tool, controller commands, keyboard, stylus, and slide transitions.
 * Data builds a skull callout with its root at (0,0,-1) and its label at (1,1,-2.5), and Callouts
 * collects the callouts parented under the skull. The tests check placement and facing, undo steps
 * per command, creation deferred until the parent exists, skipping of exact copies, and removal of
 * empty callouts. They also check that a press which adds nothing leaves the selection unchanged.
 */
using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class CalloutsTests : AnnotationScene
{
    /// <summary>
    /// The root lies on the front face of the 2x2x2 skull box, and the label sits 1.5 units farther
    /// out along -z, offset up and to the right.
    /// </summary>
    static CalloutData Data(string text)
    {
        var data = new CalloutData();
        data.parentObjectID = SkullID;
        data.text = text;
        data.rootPosition = new Vector3(0, 0, -1);
        data.rootRotation = Quaternion.identity;
        data.labelPosition = new Vector3(1, 1, -2.5f);
        data.labelRotation = Quaternion.identity;
        return data;
    }

    static List<Callout> Callouts()
    {
        // Only callouts under the skull are counted. The jaw test uses a scene-wide search
        // instead.
        return new List<Callout>(Find(Skull).GetComponentsInChildren<Callout>());
    }

    [Fact]
    public void MakeCalloutPutsALabelWithALeaderOnItsObject()
    {
        if (Isolated()) return;
        Scene();

        Post("MakeCallout", Data("Nasal bone"));
        Run("wait 1");

        Callout callout = Assert.Single(Callouts());
        Assert.Equal("Nasal bone", callout.myInput.value);
        Assert.Equal(new Vector3(0, 0, -1), callout.rootPosition_world);
        Assert.Equal(new Vector3(1, 1, -2.5f), callout.labelPosition_world);
        Assert.Equal(1f, callout.GetComponent<CalloutTransition>().myPanel.alpha);
        // The leader is read from the first spline of the line shape. A length over 1 shows that
        // it actually spans from root to label.
        MegaSpline leader = callout.myLead.GetComponent<MegaShapeLine>().splines[0];
        Assert.True(leader.length > 1f);
        // The expected facing (-1,-1,5.5) is the direction from the label at (1,1,-2.5) toward
        // (0,0,3), allowing one degree of tolerance.
        Assert.True(Vector3.Angle(new Vector3(-1, -1, 5.5f), callout.labelPanel.transform.forward) < 1f);
    }

    [Fact]
    public void WithTheMarkToolAPressOnAnObjectAddsACalloutToDragAndType()
    {
        if (Isolated()) return;
        Scene();
        Tool("Mark");

        // A press at screen center lands on the skull and creates the callout before release,
        // using the object's label as its text.
        Run("mouse 960 540", "frames 2", "mouse 960 540 0 down", "frames 3");
        Callout callout = Assert.Single(Callouts());
        Assert.Equal("Skull bone", callout.text);
        Vector3 placed = callout.labelPosition_world;

        // Dragging right before the release moves the label right in world space. The new callout
        // ends up selected, with its input focused for typing.
        Run("mouse 1100 640", "frames 3", "mouse 1100 640 0 up", "wait 0.5");
        Assert.NotEqual(placed, callout.labelPosition_world);
        Assert.True(callout.labelPosition_world.x > placed.x);
        Assert.Equal(new List<GameObject> { callout.gameObject }, CASelection.use.selection);
        Assert.True(callout.myInput.isSelected);

        // The typed keys append to the existing text, giving 'Skull bone x'.
        Run("key Space", "key X", "frames 4");
        Assert.Equal("Skull bone x", callout.text);

        // After placing, dragging and typing, one Undo is enough to remove the callout entirely.
        Undo();
        Run("wait 1");
        Assert.Empty(Callouts());
    }

    [Fact]
    public void CommandsRestyleAndDeleteCalloutsAndUndoPutsThemBack()
    {
        if (Isolated()) return;
        Scene();
        Post("MakeCallout", Data("Nasal bone"));
        Run("wait 0.5");
        Callout callout = Callouts()[0];
        var list = new List<GameObject> { callout.gameObject };

        // Each of these four commands is undone by its own Undo below, in reverse order.
        CalloutController.use.BumpSize(1, list);
        CalloutController.use.SetTextColor(Color.red, list);
        CalloutController.use.SetBGColor(Color.green, list);
        CalloutController.use.SetBGAlpha(0.2f, list);
        // One bump raises the size from 0.5 to 0.55, as the last Undo confirms.
        Assert.Equal(0.55f, callout.size, 3);
        Assert.Equal(Color.red, callout.myInput.label.color);
        Assert.Equal(new Color(0, 1, 0, 0.2f), callout.myBackground.color);
        Assert.Equal(0.2f, CalloutController.use.GetAlpha(list), 3);

        Undo();
        // Undoing the alpha leaves green at full alpha. Undoing the color then restores white at
        // 0.75 alpha.
        Assert.Equal(Color.green, callout.myBackground.color);
        Undo();
        Assert.Equal(new Color(1, 1, 1, 0.75f), callout.myBackground.color);
        Undo();
        Assert.Equal(Color.black, callout.myInput.label.color);
        Undo();
        Assert.Equal(0.5f, callout.size);

        // Deleting all callouts and then undoing rebuilds this callout with its text and label
        // position intact.
        CalloutController.use.DeleteAllCallouts();
        Run("wait 1");
        Assert.Empty(Callouts());

        Undo();
        Run("wait 0.5");
        Callout back = Assert.Single(Callouts());
        Assert.Equal("Nasal bone", back.text);
        Assert.Equal(new Vector3(1, 1, -2.5f), back.labelPosition_world);
    }

    [Fact]
    public void MakeCalloutWaitsForItsObjectAndSkipsOnlyExactCopies()
    {
        if (Isolated()) return;
        Scene();
        CalloutData onJaw = Data("Jaw");
        onJaw.parentObjectID = JawID;
        Post("MakeCallout", onJaw);
        Run("frames 2");
        // The jaw does not exist yet, so nothing is made. The callout appears once the jaw is
        // built below and is parented to it.
        Assert.Empty(Object.FindObjectsOfType<Callout>());

        Bone("Jaw", 4f, "Head", "Mandible");
        Run("wait 0.5");
        Callout made = Assert.Single(Object.FindObjectsOfType<Callout>());
        Assert.Equal(Find(Jaw).transform, made.transform.parent);

        CalloutData first = Data("Same");
        Post("MakeCallout", first);
        // A copy with a new guid but identical content is skipped. One that differs only in root
        // position is kept, so two skull callouts remain.
        CalloutData copy = first.Copy();
        copy.guid = System.Guid.NewGuid();
        Post("MakeCallout", copy);
        CalloutData otherRoot = copy.Copy();
        otherRoot.guid = System.Guid.NewGuid();
        otherRoot.rootPosition = new Vector3(1, 0, -1);
        Post("MakeCallout", otherRoot);
        Run("wait 0.5");
        Assert.Equal(2, Callouts().Count);
    }

    [Fact]
    public void ASlideChangeMovesItsCalloutsAndFadesTheOthers()
    {
        if (Isolated()) return;
        Scene();
        CalloutData saved = Data("Saved");
#pragma warning disable 618
        // The obsolete id, with its warning silenced, is what matches this callout to the one in
        // the slide state below.
        saved.id = 3;
#pragma warning restore 618
        Post("MakeCallout", saved);
        Post("MakeCallout", Data("Gone"));
        Run("wait 0.5");

        CalloutData moved = saved.Copy();
#pragma warning disable 618
        moved.id = 3;
#pragma warning restore 618
        moved.text = "Moved";
        moved.labelPosition = new Vector3(-2, 1, -2);
        // The final state holds only the moved callout. Over one second it takes its new text and
        // label position while the other callout goes away. The 1.5-second wait covers the whole
        // transition.
        var state = new TransitionAnatomyState { transitionDuration = 1f };
        state.finalState.callouts.Add(moved);
        Post("DoStateTransition", state);
        Run("wait 1.5");

        Callout callout = Assert.Single(Callouts());
        Assert.Equal("Moved", callout.text);
        Vector3 at = callout.labelPosition_world;
        Assert.True(Vector3.Distance(new Vector3(-2, 1, -2), at) < 0.001f, at.ToString());
    }

    [Fact]
    public void AnEmptyCalloutGoesOnBlurOrOnBackspaceWhenSelected()
    {
        if (Isolated()) return;
        Scene();
        Post("MakeCallout", Data(""));
        Run("wait 0.5");
        Callout callout = Callouts()[0];

        // With the empty callout selected, the first Backspace leaves it in place and only the
        // second removes it.
        Post("ForceCalloutSelection", callout.gameObject);
        Run("wait 0.3");
        Assert.True(callout.myInput.isSelected);
        Run("key Backspace", "frames 2");
        Assert.Single(Callouts());
        Run("key Backspace", "wait 1");
        Assert.Empty(Callouts());

        Post("MakeCallout", Data(""));
        Run("wait 0.5");
        Click(Callouts()[0].myInput.gameObject);
        // The click on the background ends editing, and a callout still empty at that point is
        // removed.
        Run("mouse 100 100 0", "wait 1");   // a click on the background ends its editing
        Assert.Empty(Callouts());
    }

    [Fact]
    public void DraggingTheLabelMovesItInTheViewPlaneWithUndoAndScrollMovesItAlongTheView()
    {
        if (Isolated()) return;
        Scene();
        Post("MakeCallout", Data("Nasal bone"));
        Run("wait 0.5");
        Callout callout = Callouts()[0];
        Vector3 start = callout.labelPosition_world;
        Vector3 screen = Camera.main.WorldToScreenPoint(start);
        string at = (int)screen.x + " " + (int)screen.y;

        // The press lands on the label's screen position and drags 500 pixels left. The label
        // moves in the view plane, so its z holds to two decimals.
        Run("mouse " + at, "frames 2", "mouse " + at + " 0 down", "frames 2",
            "mouse " + ((int)screen.x - 500) + " " + (int)screen.y, "frames 3",
            "mouse " + ((int)screen.x - 500) + " " + (int)screen.y + " 0 up", "frames 2");
        Vector3 dragged = callout.labelPosition_world;
        Assert.True(dragged.x < start.x - 0.25f, dragged.ToString());
        Assert.Equal(start.z, dragged.z, 2);

        // Scrolling over the label's input moves it along the view direction, lowering its z.
        Wheel(Skull + "/Callout(Clone)/Label/Input", 5f);
        Assert.True(callout.labelPosition_world.z < dragged.z, callout.labelPosition_world.ToString());

        // One Undo brings the label back exactly to where it started.
        Undo();
        Run("frames 1");
        Assert.Equal(start, callout.labelPosition_world);
    }

    [Fact]
    public void APressThatAddsNoCalloutLeavesTheSelectionAlone()
    {
        if (Isolated()) return;
        Scene();
        Tool("Mark");
        // A first press and release at the center adds one callout on the skull.
        Run("mouse 960 540", "frames 2", "mouse 960 540 0 down", "frames 2", "mouse 960 540 0 up", "wait 0.5");
        Assert.Single(Callouts());

        GameObject skull = Find(Skull);
        CASelection.use.Set(skull, CASelection.SelectionType.anatomy);
        // A press at x 1200 adds no callout, and the anatomy selection set just before must
        // survive it.
        Run("mouse 1200 540", "frames 2", "mouse 1200 540 0 down", "frames 2", "mouse 1200 540 0 up", "wait 0.5");

        Assert.Single(Callouts());
        Assert.Equal(CASelection.SelectionType.anatomy, CASelection.use.selectionType);
        Assert.Equal(new List<GameObject> { skull }, CASelection.use.selection);
    }

    [Fact]
    public void AStylusPressOnAnObjectAddsOneCalloutRootedAtThePoint()
    {
        if (Isolated()) return;
        Scene();
        Stylus();
        Tool("Mark");
        Run("mouse 960 540", "wait 0.5");

        // Each press is sent straight to the skull after setting the camera's touch id. Press and
        // release together add exactly one callout, rooted on the skull's front face at (0,0,-1).
        Run("set " + Cam + " UICamera.currentTouchID 10", "send " + Skull + " OnPress true");
        Run("set " + Cam + " UICamera.currentTouchID 10", "send " + Skull + " OnPress false", "wait 0.5");

        Callout callout = Assert.Single(Callouts());
        Assert.Equal("Skull bone", callout.text);
        Assert.Equal(new Vector3(0, 0, -1), callout.rootPosition_world);
    }
}
