/*
 * Checks how CASelection picks anatomy objects from clicks at their screen positions. A plain
 * click selects, a click on the background clears, a ctrl-click toggles, and a click on one linked
 * object takes all its links. Selecting works only in editor mode, with the primary button and a
 * selecting tool. While a selection exists, unselected objects are drawn darker, tested as a red
 * channel below 0.7, and selected ones stay white. Removing an object from the selection and the
 * inspector's Invert action both update this shading.
 */
using System.Collections.Generic;
using System.Linq;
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
        Run("frames 40");
        // Orbit is a tool that lets clicks select, unlike Landmark below.
        Tool("Orbit");

        Click(OnScreen(Bone2));
        Assert.Equal(new[] { Find(Bone2) }, selection);
        Assert.Equal(CASelection.SelectionType.anatomy, CASelection.use.selectionType);
        // the other object is shown darker while something else is selected
        Assert.Equal(Color.white, Shown(Bone2));
        Assert.True(Shown(Bone1).r < 0.7f);

        // The world origin falls between Bone1 at x = -1 and Bone2 at x = 1, so the click hits
        // background.
        Click(OnScreen(Vector3.zero));
        Assert.Empty(selection);
        Assert.Equal(Color.white, Shown(Bone1));
    }

    [Fact]
    public void CtrlClickAddsAndRemovesAndLinkedObjectsAreSelectedTogether()
    {
        if (Isolated()) return;
        Scene();
        Bone("Bone3", 3f);
        Run("frames 40");
        Tool("Orbit");

        Click(OnScreen(Bone1));
        Input.Hold(KeyCode.LeftControl, true);
        Click(OnScreen(Bone2));
        Assert.Equal(new[] { Find(Bone1), Find(Bone2) }, selection);
        // With ctrl held, a click on an already selected object takes it out again.
        Click(OnScreen(Bone1));
        Input.Hold(KeyCode.LeftControl, false);
        Run("frames 1");
        Assert.Equal(new[] { Find(Bone2) }, selection);

        // linked objects (the inspector's Link button) come along with a plain click on either of them
        LinkedObjectController.use.LinkGOs(new List<GameObject> { Find(Bone1), Find("AnatomyRoot/Skull/Bone3") });
        Click(OnScreen("AnatomyRoot/Skull/Bone3"));
        // A plain click replaces the selection, so Bone2 drops out and Bone3 brings its link
        // Bone1, giving two.
        Assert.Equal(2, selection.Count);
        Assert.Contains(Find(Bone1), selection);
        Assert.Contains(Find("AnatomyRoot/Skull/Bone3"), selection);
    }

    [Fact]
    public void OnlyThePrimaryButtonInEditorModeWithASelectingToolSelects()
    {
        if (Isolated()) return;
        // The scene starts in viewer mode, where the first click selects nothing.
        CAScene(editor: false);
        Bone("Bone1", -1f);
        Settle();
        Tool("Orbit");

        Click(OnScreen(Bone1));
        Assert.Empty(selection);

        Click("UI Root/ModeSwitch");
        // Button 1 is not the primary button, so even in editor mode nothing is selected.
        Click(OnScreen(Bone1), 1);
        Assert.Empty(selection);

        Tool("Landmark");
        Click(OnScreen(Bone1));
        Assert.Empty(selection);

        Tool("Orbit");
        Click(OnScreen(Bone1));
        Assert.Single(selection);
        // back in viewer mode the selection goes
        Click("UI Root/ModeSwitch");
        // Leaving editor mode clears the selection.
        Assert.Empty(selection);
    }

    [Fact]
    public void RemovingOneOfSeveralSelectedObjectsUpdatesHowItIsShown()
    {
        if (Isolated()) return;
        Scene();
        Bone("Bone3", 3f);
        Run("frames 40");
        Tool("Orbit");
        LinkedObjectController.use.LinkGOs(new List<GameObject> { Find(Bone1), Find(Bone2) });
        Click(OnScreen(Bone1));
        // The linked Bone2 came in with Bone1, so it is drawn as selected.
        Assert.Equal(Color.white, Shown(Bone2));

        CASelection.use.Remove(Find(Bone2));

        Assert.Equal(new[] { Find(Bone1) }, selection);
        // Removing Bone2 directly keeps Bone1 selected even though the two are linked, and Bone2
        // goes back to the darker shade.
        Assert.True(Shown(Bone2).r < 0.7f);
        Assert.Equal(Color.white, Shown(Bone1));
    }

    [Fact]
    public void TheInspectorsInvertSelectsTheOtherVisibleObjects()
    {
        if (Isolated()) return;
        Scene();
        Bone("Bone3", 3f);
        Bone("Bone4", 5f);
        Run("frames 40");
        Tool("Orbit");
        // Bone4 with alpha 0 counts as not visible, so Invert leaves it out.
        AppearanceController.use.SetAlpha(0f, new List<GameObject> { Find("AnatomyRoot/Skull/Bone4") });

        Click(OnScreen(Bone1));
        Run("wait 2");
        // the anatomy inspector's action
        Click(Find("UI Root/Inspector/Content").GetComponentsInChildren<BrideDor.ActionButton>().First(b => b.name == "Invert").gameObject);
        Assert.Equal(2, selection.Count);
        Assert.Contains(Find(Bone2), selection);
        // Invert from Bone1 takes the visible unselected bones, Bone2 and Bone3.
        Assert.Contains(Find("AnatomyRoot/Skull/Bone3"), selection);
    }
}
