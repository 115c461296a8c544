/*
 * Drives the editor's inspector through scripted mouse, key and click input, then checks what the
 * widgets change in the model and on the undo stack. One test drags the appearance slider's thumb.
 * It checks that the picked object's alpha follows the drag while only the release records an undo
 * step. The other test renames an object through the label box. It then checks that the Link
 * action button's state, icon and tooltip track a two-object selection. Each test returns early
 * when Isolated() is true.
 */
using System.Globalization;
using System.Linq;
using BrideDor;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J232 inspector widget kit.
public class InspectorWidgetKitTests : InspectorTest
{
    [Fact]
    public void TheAlphaSliderFadesWhileDraggedAndUndoesInOneStep()
    {
        if (Isolated()) return;
        Editor();
        Pick(Model + "heart");
        GameObject thumb = Shown<AppearanceWidget>().slider.sliderThumb;
        Assert.Equal(1f, Shown<AppearanceWidget>().slider.GetCurrentPercent());
        int undos = UndoManager.use.undoCount;

        Vector3 at = Place(thumb);
        // The thumb is pressed and moved 50 pixels left in two steps without a release. The next
        // assertions expect that to land the heart on half alpha, while the untouched lung stays
        // opaque.
        Run("mouse " + F(at.x) + " " + F(at.y) + " 0 down", "mouse " + F(at.x - 30f) + " " + F(at.y), "mouse " + F(at.x - 50f) + " " + F(at.y), "frames 5");
        Assert.Equal(0.5f, Get<Appearance>(Model + "heart").myData.color.a, 3);
        Assert.Equal(1f, Get<Appearance>(Model + "lung").myData.color.a);
        // While the button is still down there is no new undo step, so dragging alone must not
        // push onto the undo stack.
        Assert.Equal(undos, UndoManager.use.undoCount);
        Run("mouse " + F(at.x - 50f) + " " + F(at.y) + " 0 up", "frames 2");
        // The release commits exactly one undo step for the whole drag, however many intermediate
        // values the drag passed through.
        Assert.Equal(undos + 1, UndoManager.use.undoCount);

        // One toolbar Undo returns alpha from 0.5 to 1, which shows that the single step holds the
        // value from before the drag began.
        Click("UI Root/Toolbar/Undo");
        Assert.Equal(1f, Get<Appearance>(Model + "heart").myData.color.a, 3);
        NoExceptions();
    }

    [Fact]
    public void TheLabelBoxRenamesAndActionButtonsFollowTheSelection()
    {
        if (Isolated()) return;
        Editor();
        Pick(Model + "heart");
        // Link is found by name among the inspector's action buttons. With one object picked it is
        // disabled.
        ActionButton link = Content.GetComponentsInChildren<ActionButton>().Single(b => b.name == "Link");
        Assert.False(link.isEnabled);
        Assert.Equal("Link Objects", link.tooltip);
        Assert.Equal("Remove Objects from Scene", Content.GetComponentsInChildren<ActionButton>().Single(b => b.name == "Trash").tooltip);

        Retype("UI Root/Inspector/Content/LabelWidget(Clone)/Input", "Left heart");
        Assert.Equal("Left heart", Get<PelteTo.Label>(Model + "heart").label);

        // control-click adds the lung: Link is offered, and a click links them
        Vector3 at = OnScreen(Model + "lung");
        // The control key is held around the click, so the lung is added to the selection rather
        // than replacing the heart.
        Run("key LeftControl down", "mouse " + F(at.x) + " " + F(at.y) + " 0", "key LeftControl up", "wait 2");
        Assert.Equal(2, CASelection.use.selection.Count);
        // The button is looked up again after the selection changes. With two objects selected it
        // becomes enabled.
        link = Content.GetComponentsInChildren<ActionButton>().Single(b => b.name == "Link");
        Assert.True(link.isEnabled);
        Press("Link");
        Assert.True(LinkedObjectController.use.AreGOsLinked(CASelection.use.selection));
        // After linking, the same button shows the UnLink icon and the Break Link tooltip, so its
        // role follows whether the selected objects are linked.
        link = Content.GetComponentsInChildren<ActionButton>().Single(b => b.name == "Link");
        Assert.Equal("UnLink", link.icon);
        Assert.Equal("Break Link", link.tooltip);
        NoExceptions();
    }
}
