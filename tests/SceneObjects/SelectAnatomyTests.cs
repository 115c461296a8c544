using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class SelectAnatomyTests : AnatomyScene
{
    static List<GameObject> selection { get { return CASelection.use.selection; } }

    static Color Shown(string path) { return Find(path).GetComponent<Renderer>().material.color; }

    [Fact]
    public void ClickingAnObjectSelectsItAndClickingTheBackgroundClearsIt()
    {
        if (Isolated()) return;
        Scene();
        Tool("Orbit", true);
        Run("frames 40");

        Click(Screen("Model/Bone2"));
        Assert.Equal(new[] { Find("Model/Bone2") }, selection);
        Assert.Equal(CASelection.SelectionType.anatomy, CASelection.use.selectionType);
        // the other object is shown darker while something else is selected
        Assert.Equal(Color.white, Shown("Model/Bone2"));
        Assert.True(Shown("Model/Bone1").r < 0.7f);

        Click(Screen(Vector3.zero));
        Assert.Empty(selection);
        Assert.Equal(Color.white, Shown("Model/Bone1"));
    }

    [Fact]
    public void CtrlClickAddsAndRemovesAndLinkedObjectsAreSelectedTogether()
    {
        if (Isolated()) return;
        Scene();
        Bone("Bone3", 3f);
        Tool("Orbit", true);
        Run("frames 40");

        Click(Screen("Model/Bone1"));
        Input.Hold(KeyCode.LeftControl, true);
        Click(Screen("Model/Bone2"));
        Assert.Equal(new[] { Find("Model/Bone1"), Find("Model/Bone2") }, selection);
        Click(Screen("Model/Bone1"));
        Input.Hold(KeyCode.LeftControl, false);
        Run("frames 1");
        Assert.Equal(new[] { Find("Model/Bone2") }, selection);

        // linked objects (the inspector's Link button) come along with a plain click on either of them
        LinkedObjectController.use.LinkGOs(new List<GameObject> { Find("Model/Bone1"), Find("Model/Bone3") });
        Click(Screen("Model/Bone3"));
        Assert.Equal(2, selection.Count);
        Assert.Contains(Find("Model/Bone1"), selection);
        Assert.Contains(Find("Model/Bone3"), selection);
    }

    [Fact]
    public void OnlyThePrimaryButtonInEditorModeWithASelectingToolSelects()
    {
        if (Isolated()) return;
        Controllers(editor: false);
        FocusCamera();
        Background();
        Run("new Selection", "add Selection SelectedAnatomy");
        Bone("Bone1", -1f);
        Tool("Orbit", true);
        Tool("Landmark");
        Run("frames 40");

        Click(Screen("Model/Bone1"));
        Assert.Empty(selection);

        ObvoRaSimState.use.isAuthoring = true;
        Run("frames 1");
        Click(Screen("Model/Bone1"), 1);
        Assert.Empty(selection);

        Run("send ActionPanel/Landmark OnClick", "frames 1");
        Click(Screen("Model/Bone1"));
        Assert.Empty(selection);

        Run("send ActionPanel/Orbit OnClick", "frames 1");
        Click(Screen("Model/Bone1"));
        Assert.Single(selection);
        // back in viewer mode the selection goes
        ObvoRaSimState.use.isAuthoring = false;
        Run("frames 1");
        Assert.Empty(selection);
    }

    [Fact]
    public void RemovingOneOfSeveralSelectedObjectsUpdatesHowItIsShown()
    {
        if (Isolated()) return;
        Scene();
        Bone("Bone3", 3f);
        Tool("Orbit", true);
        Run("frames 40");
        LinkedObjectController.use.LinkGOs(new List<GameObject> { Find("Model/Bone1"), Find("Model/Bone2") });
        Click(Screen("Model/Bone1"));
        Assert.Equal(Color.white, Shown("Model/Bone2"));

        CASelection.use.Remove(Find("Model/Bone2"));

        Assert.Equal(new[] { Find("Model/Bone1") }, selection);
        Assert.True(Shown("Model/Bone2").r < 0.7f);
        Assert.Equal(Color.white, Shown("Model/Bone1"));
    }

    [Fact]
    public void TheInvertButtonSelectsTheOtherVisibleObjects()
    {
        if (Isolated()) return;
        Scene();
        Bone("Bone3", 3f);
        Bone("Bone4", 5f);
        Tool("Orbit", true);
        Run("new Buttons/Invert",
            "add Buttons/Invert PostInputNotification",
            "set Buttons/Invert PostInputNotification.appendMessageWith InvertSelection",
            "frames 40");
        AppearanceController.use.SetAlpha(0f, new List<GameObject> { Find("Model/Bone4") });

        // nothing selected: nothing to invert
        Run("send Buttons/Invert OnClick");
        Assert.Empty(selection);

        Click(Screen("Model/Bone1"));
        Run("send Buttons/Invert OnClick");
        Assert.Equal(2, selection.Count);
        Assert.Contains(Find("Model/Bone2"), selection);
        Assert.Contains(Find("Model/Bone3"), selection);
    }
}
