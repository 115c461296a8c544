/*
 * Tests landmark pins on the skull. It covers placing pins with the Landmark tool, restoring them
 * from data, their colors under selection and hover, slide transitions, and controller commands
 * with undo. Data gives each pin a frame number, which Pin uses to find it and which spaces pins
 * 0.3 apart along x. Head reads a pin head's material color, the value the selection and hover
 * checks compare.
 */
using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class LandmarksTests : AnnotationScene
{
    static List<Landmark> Pins()
    {
        return new List<Landmark>(Find(Skull).GetComponentsInChildren<Landmark>());
    }

    [Fact]
    public void WithTheLandmarkToolAPressAndReleaseOnAnObjectPlacesASelectedPin()
    {
        if (Isolated()) return;
        Scene();
        Tool("Landmark");

        // The press shows a ghost on the skull's front face at (0,0,-1). The ghost follows the
        // mouse while the button is held, and the pin is placed where the ghost was at release.
        Run("mouse 960 540", "frames 2", "mouse 960 540 0 down", "frames 2");
        GameObject ghost = GameObject.Find("Ghost(Clone)");
        Assert.NotNull(ghost);
        Assert.Equal(new Vector3(0, 0, -1), ghost.transform.position);

        Run("mouse 1000 560", "frames 3");
        Assert.True(ghost.transform.position.x > 0f, ghost.transform.position.ToString());
        Vector3 placed = ghost.transform.position;
        // Release removes the ghost and leaves one pin with the default label, selected as a
        // landmark.
        Run("mouse 1000 560 0 up", "wait 1.5");

        Assert.Null(GameObject.Find("Ghost(Clone)"));
        Landmark pin = Assert.Single(Pins());
        Assert.Equal("New Landmark", pin.label);
        Assert.Equal(placed, pin.transform.position);
        Assert.True(pin.shaft.activeSelf);
        Assert.Equal(new List<GameObject> { pin.gameObject }, CASelection.use.selection);
        Assert.Equal(CASelection.SelectionType.landmark, CASelection.use.selectionType);

        // One Undo removes the placed pin.
        Undo();
        Run("wait 1");
        Assert.Empty(Pins());
    }

    static LandmarkData Data(int frame, string label, Color color)
    {
        var data = new LandmarkData();
        data.parentObjectID = SkullID;
        data.frame = frame;
        data.label = label;
        data.color = color;
        // Frame 1 sits at x 0.3 and frame 2 at x 0.6.
        data.localPosition = new Vector3(frame * 0.3f, 1, -1);
        return data;
    }

    static Landmark Pin(int frame)
    {
        return Pins().Find(p => p.frame == frame);
    }

    static Color Head(Landmark pin)
    {
        return pin.head.GetComponent<Renderer>().material.color;
    }

    [Fact]
    public void PinsPopInTakeSlideChangesAndShowSelectionAndHover()
    {
        if (Isolated()) return;
        Scene();
        // Restored pins take time to appear, hence the wait before counting.
        Post("RestoreLandmarks", new List<LandmarkData> { Data(1, "Nasion", Color.red), Data(2, "Bregma", Color.blue) });
        Run("wait 1.2");
        Assert.Equal(2, Pins().Count);
        Assert.Equal(new Vector3(0.3f, 1, -1), Pin(1).position);
        Assert.Equal(Color.red, Head(Pin(1)));
        Assert.Equal(Color.white, Pin(1).head.GetComponent<Renderer>().material.GetColor("_SpecColor"));
        Assert.Equal(0.9f, Pin(1).shaft.GetComponent<Renderer>().material.GetFloat("_Shininess"));

        Click(Skull + "/Pin(Clone)");
        // The mouse is moved off the pin so that hover does not affect the colors checked next.
        Run("mouse 1900 1000", "frames 2");   // the mouse off the pin
        Assert.Equal(CASelection.SelectionType.landmark, CASelection.use.selectionType);
        Landmark selected = (Landmark)CASelection.use.selection[0].GetComponent<Landmark>();
        // Both pins share the clicked path, so the selected pin is read back and the other one is
        // chosen from it.
        Landmark other = selected.frame == 1 ? Pin(2) : Pin(1);
        Run("wait 0.2");
        Assert.Equal(selected.color, Head(selected));
        // The unselected pin's head dims below 0.2 on every channel, and hovering over it brings
        // it back above 0.9.
        Assert.True(Head(other).maxColorComponent < 0.2f, Head(other).ToString());

        Hover(other.gameObject);
        Assert.True(Head(other).maxColorComponent > 0.9f, Head(other).ToString());
        CASelection.use.Clear();

        // The final state keeps only frame 1, recolored green, so frame 2 is dropped. An immediate
        // transition with no landmarks then clears all pins.
        var state = new TransitionAnatomyState { transitionDuration = 0.5f };
        state.finalState.landmarks.Add(Data(1, "Nasion", Color.green));
        Post("DoStateTransition", state);
        Run("wait 1");
        Landmark kept = Assert.Single(Pins());
        Assert.Equal(1, kept.frame);
        Assert.Equal(Color.green, kept.color);

        Post("DoStateTransition", new TransitionAnatomyState { doImmediate = true });
        Run("wait 1");
        Assert.Empty(Pins());
    }

    [Fact]
    public void CommandsChangePinsAndUndoRestoresThem()
    {
        if (Isolated()) return;
        Scene();
        GameObject skull = Find(Skull);
        Post("RestoreLandmarks", new List<LandmarkData> { Data(1, "Nasion", Color.red), Data(2, "Bregma", Color.blue) });
        Run("wait 1.2");
        var one = new List<GameObject> { Pin(1).gameObject };

        LandmarksController.use.SetLabels("Glabella", one);
        // ResetUndoCheck separates the label edit from the later commands, giving three undo steps
        // (label, head color, scale) that are undone below in reverse.
        LandmarksController.use.ResetUndoCheck();
        LandmarksController.use.SetHeadColor(Color.yellow, one);
        float scale = Pin(1).scale.x;
        LandmarksController.use.BumpScale(1, one);
        Assert.Equal("Glabella", Pin(1).label);
        Assert.Equal(Color.yellow, Pin(1).color);
        Assert.NotEqual(scale, Pin(1).scale.x);

        Undo();
        Assert.Equal(scale, Pin(1).scale.x, 3);
        Undo();
        Assert.Equal(Color.red, Pin(1).color);
        Undo();
        Assert.Equal("Nasion", Pin(1).label);

        CASelection.use.Set(Pin(1).gameObject, CASelection.SelectionType.landmark);
        // With frame 1 selected, inversion selects the other pin, frame 2.
        LandmarksController.use.InvertSelection();
        Assert.Equal(new List<GameObject> { Pin(2).gameObject }, CASelection.use.selection);

        LandmarksController.use.DeleteLandmarks(one);
        // Deleting frame 1 removes it from the skull's data, leaving one entry there. Hiding
        // clears the remaining pin from view only.
        LandmarksController.use.HideAllVisisbleLandmarks();
        Run("wait 1");
        Assert.Empty(Pins());
        Assert.Single(skull.GetComponent<Landmarks>().myLandmarks);

        // The first Undo brings back the hidden Bregma pin, and the second brings back the deleted
        // one.
        Undo();
        Run("wait 1.2");
        Assert.Equal("Bregma", Assert.Single(Pins()).label);
        Undo();
        Run("wait 1.2");
        Assert.Equal(2, Pins().Count);

        // Toggling the skull's landmarks hides both pins, and toggling again shows them.
        LandmarksController.use.ToggleLandmarks(new List<GameObject> { skull });
        Run("wait 1");
        Assert.Empty(Pins());
        LandmarksController.use.ToggleLandmarks(new List<GameObject> { skull });
        Run("wait 1.2");
        Assert.Equal(2, Pins().Count);
    }
}
