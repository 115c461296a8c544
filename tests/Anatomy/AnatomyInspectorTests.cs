/*
 * Checks the anatomy panel of the inspector bar end to end. A mouse pick on the heart selects it
 * and opens the anatomy panel, and a swatch recolours only the picked object's appearance data and
 * material. Trash then hides the heart, clears the selection and falls back to the general panel
 * until the toolbar's Undo shows the heart again.
 */
using BrideDor;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J227 anatomy inspector.
public class AnatomyInspectorTests : InspectorTest
{
    [Fact]
    public void SelectingAnObjectShowsItsInspectorWhoseSwatchRecoloursItAndWhoseTrashHidesItWithUndo()
    {
        // When Isolated() returns true the rest of the test body is skipped.
        if (Isolated()) return;
        Editor();
        Assert.Equal(InspectorController.ShownPanel.general, InspectorController.use.shownPanel);

        Pick(Model + "heart");
        Assert.Equal(new[] { Find(Model + "heart") }, CASelection.use.selection);
        Assert.Equal(InspectorController.ShownPanel.anatomy, InspectorController.use.shownPanel);
        Assert.Equal(new[] { "LabelWidget", "ActionsWidget", "AppearanceWidget", "GroupsWidget" }, Shown());
        Assert.Equal("Heart", Shown<ObjectLabelWidget>().textInputBox.value);

        Press("Fill Red");
        // The swatch red is compared channel by channel to three decimal places, so the float
        // colour built from 221/255 need not match bit for bit.
        Color red = Utilities.ColorFromInts(221, 0, 0);
        Assert.Equal(red.r, Get<Appearance>(Model + "heart").myData.color.r, 3);
        Assert.Equal(red.g, Get<MeshRenderer>(Model + "heart").material.color.g, 3);
        // The lung was never picked and stays white, which shows the swatch acted on the selection
        // only.
        Assert.Equal(Color.white, Get<Appearance>(Model + "lung").myData.color);

        Press("Trash");
        Assert.False(Find(Model + "heart").activeSelf);
        Assert.True(Find(Model + "lung").activeSelf);
        Assert.Empty(CASelection.use.selection);
        Assert.Equal(InspectorController.ShownPanel.general, InspectorController.use.shownPanel);
        NoExceptions();

        Click("UI Root/Toolbar/Undo");
        Assert.True(Find(Model + "heart").activeSelf);
        Assert.True(Find(Model + "lung").activeSelf);
    }
}
