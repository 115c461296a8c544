/*
 * Checks label edits made through the label controller and label changes driven by clicking a
 * slide. Edits made in one run, even across several objects, share one undo step until
 * ResetUndoCheck starts a new run. A slide's state sets the labels it lists, returns unlisted ones
 * to their defaults, and can switch labels off.
 */
using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class LabelsTests : AnnotationScene
{
    /// <summary>
    /// Reads the label text of the named bone under the Head model.
    /// </summary>
    string LabelOf(string name)
    {
        return Get<Label>("AnatomyRoot/Head/" + name).label;
    }

    [Fact]
    public void EditingLabelsRenamesTheObjectsWithOneUndoPerEditingRun()
    {
        if (Isolated()) return;
        Scene(true);
        var both = new List<GameObject> { Find(Skull), Find(Jaw) };
        int undos = UndoManager.use.undoCount;

        // Two edits in one run collapse into a single undo step, and both objects become
        // non-default.
        LabelController.Instance.EditLabel(both, "B");
        LabelController.Instance.EditLabel(both, "Bones");
        Assert.Equal("Bones", LabelOf("Skull"));
        Assert.Equal("Bones", LabelOf("Jaw"));
        Assert.Equal(undos + 1, UndoManager.use.undoCount);
        Assert.False(Get<Label>(Jaw).isDefault);

        LabelController.Instance.ResetUndoCheck();
        LabelController.Instance.EditLabel(new List<GameObject> { both[1] }, "Mandible");
        // After ResetUndoCheck a new run starts. Its two jaw edits add one more step, bringing the
        // count to two past the start.
        LabelController.Instance.EditLabel(new List<GameObject> { both[1] }, "Mandible bone", false);
        Assert.Equal(undos + 2, UndoManager.use.undoCount);

        // The first Undo reverses the second run wholly, back to 'Bones'. The second Undo reverses
        // the first run, restoring both defaults.
        Undo();
        Assert.Equal("Bones", LabelOf("Jaw"));
        Undo();
        Assert.Equal("Skull bone", LabelOf("Skull"));
        Assert.Equal("Mandible", LabelOf("Jaw"));
        Assert.True(Get<Label>(Jaw).isDefault);
    }

    [Fact]
    public void GoingToASlideSetsItsLabelsResetsTheOthersAndHidesLabelsWhenTheSlideSaysSo()
    {
        if (Isolated()) return;
        Scene(true);
        LabelController.Instance.EditLabel(new List<GameObject> { Find(Jaw) }, "Lower jaw");
        // the presenter's starting slide, its card in the slide strip
        var slide = Get<PresenterSlide>("UI Root/Slides/Slide(Clone)");
        slide.myState = new AnatomyState();
        slide.myState.labels.Add(new LabelData(SkullID, "Cranium", "Skull bone"));
        // The slide holds Skull as Cranium and turns labels off. Labels stay allowed until the
        // slide is clicked.
        slide.labelsAreEnabled = false;
        Run("frames 2");
        Assert.True(LabelController.Instance.allowLabels);

        Click("UI Root/Slides/Slide(Clone)");

        // The jaw is not listed in the slide, so it returns from 'Lower jaw' to its default
        // 'Mandible'.
        Assert.Equal("Cranium", LabelOf("Skull"));
        Assert.Equal("Mandible", LabelOf("Jaw"));
        Assert.False(LabelController.Instance.allowLabels);
        Assert.Contains(LabelController.Instance.GetAllNonDefaultLabels(), l => l.objectID == SkullID && l.label == "Cranium");
    }
}
