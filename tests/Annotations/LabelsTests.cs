using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class LabelsTests : PlayerTest
{
    // The scene's part: the controller root and two labelled anatomy objects, "Skull" and "Jaw".
    void Scene()
    {
        Run("add Settings ProductManager",
            "set Settings ProductManager.product ObvoRa",
            "add Settings AdditionalPlayerConfig",
            "new _ControllerRoot",
            "set _ControllerRoot Transform.tag ControllerRoot");
        foreach (string name in new[] { "Skull", "Jaw" })
        {
            string path = "Anatomy/Bundle/" + name;
            Run("new " + path,
                "add " + path + " SceneObject",
                "set " + path + " SceneObject.myID " + name,
                "set " + path + " SceneObject.forceActive true",
                "add " + path + " Label",
                "set " + path + " Label.label " + name,
                "set " + path + " Label.defaultLabel " + name);
        }
        Run("frames 2");
    }

    string LabelOf(string name)
    {
        return Get<Label>("Anatomy/Bundle/" + name).label;
    }

    [Fact]
    public void EditingLabelsRenamesTheObjectsWithOneUndoPerEditingRun()
    {
        if (Isolated()) return;
        Scene();
        var both = new List<GameObject> { Find("Anatomy/Bundle/Skull"), Find("Anatomy/Bundle/Jaw") };
        int undos = UndoManager.use.undoCount;

        LabelController.Instance.EditLabel(both, "B");
        LabelController.Instance.EditLabel(both, "Bones");
        Assert.Equal("Bones", LabelOf("Skull"));
        Assert.Equal("Bones", LabelOf("Jaw"));
        Assert.Equal(undos + 1, UndoManager.use.undoCount);
        Assert.False(Get<Label>("Anatomy/Bundle/Jaw").isDefault);

        LabelController.Instance.ResetUndoCheck();
        LabelController.Instance.EditLabel(new List<GameObject> { both[1] }, "Mandible");
        LabelController.Instance.EditLabel(new List<GameObject> { both[1] }, "Mandible bone", false);
        Assert.Equal(undos + 2, UndoManager.use.undoCount);

        Run("send _ControllerRoot Undo");
        Assert.Equal("Bones", LabelOf("Jaw"));
        Run("send _ControllerRoot Undo");
        Assert.Equal("Skull", LabelOf("Skull"));
        Assert.Equal("Jaw", LabelOf("Jaw"));
        Assert.True(Get<Label>("Anatomy/Bundle/Jaw").isDefault);
    }

    [Fact]
    public void GoingToASlideSetsItsLabelsResetsTheOthersAndHidesLabelsWhenTheSlideSaysSo()
    {
        if (Isolated()) return;
        Scene();
        LabelController.Instance.EditLabel(new List<GameObject> { Find("Anatomy/Bundle/Jaw") }, "Mandible");
        Run("add Slides/One PresenterSlide", "add Slides/One PresenterSlide_ScoreKeeper");
        var slide = Get<PresenterSlide>("Slides/One");
        slide.myState = new AnatomyState();
        slide.myState.labels.Add(new LabelData("Skull", "Cranium", "Skull"));
        slide.labelsAreEnabled = false;
        Run("frames 2");
        Assert.True(LabelController.Instance.allowLabels);

        UICamera.currentTouchID = -1;
        Run("send Slides/One OnClick", "frames 2");

        Assert.Equal("Cranium", LabelOf("Skull"));
        Assert.Equal("Jaw", LabelOf("Jaw"));
        Assert.False(LabelController.Instance.allowLabels);
        Assert.Contains(LabelController.Instance.GetAllNonDefaultLabels(), l => l.objectID == "Skull" && l.label == "Cranium");
    }
}
