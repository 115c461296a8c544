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

        thumb.SendMessage("OnPress", true);
        thumb.SendMessage("OnDrag", new Vector2(-30f, 0f));
        thumb.SendMessage("OnDrag", new Vector2(-20f, 0f));
        Run("frames 1");
        Assert.Equal(0.5f, Get<Appearance>(Model + "heart").myData.color.a, 3);
        Assert.Equal(1f, Get<Appearance>(Model + "lung").myData.color.a);
        Assert.Equal(undos, UndoManager.use.undoCount);
        thumb.SendMessage("OnPress", false);
        Assert.Equal(undos + 1, UndoManager.use.undoCount);

        Run("send \"UI Root/Toolbar/Undo\" OnClick", "frames 2");
        Assert.Equal(1f, Get<Appearance>(Model + "heart").myData.color.a, 3);
        NoExceptions();
    }

    [Fact]
    public void TheLabelBoxRenamesAndActionButtonsFollowTheSelection()
    {
        if (Isolated()) return;
        Editor();
        Pick(Model + "heart");
        ActionButton link = Content.GetComponentsInChildren<ActionButton>().Single(b => b.name == "Link");
        Assert.False(link.isEnabled);
        Assert.Equal("Link Objects", link.tooltip);
        Assert.Equal("Remove Objects from Scene", Content.GetComponentsInChildren<ActionButton>().Single(b => b.name == "Trash").tooltip);

        Run("set \"UI Root/Inspector/Content/LabelWidget(Clone)/Input\" UIInput.value Left heart", "frames 2");
        Assert.Equal("Left heart", Get<PelteTo.Label>(Model + "heart").label);

        // control-click adds the lung: Link is offered, and a click links them
        Vector3 at = OnScreen(Model + "lung");
        Input.Hold(KeyCode.LeftControl, true); // the host's "key" presses for one frame only; Ctrl is held over the click
        Run("mouse " + F(at.x) + " " + F(at.y) + " 0", "wait 2");
        Input.Hold(KeyCode.LeftControl, false);
        Assert.Equal(2, CASelection.use.selection.Count);
        link = Content.GetComponentsInChildren<ActionButton>().Single(b => b.name == "Link");
        Assert.True(link.isEnabled);
        Press("Link");
        Assert.True(LinkedObjectController.use.AreGOsLinked(CASelection.use.selection));
        link = Content.GetComponentsInChildren<ActionButton>().Single(b => b.name == "Link");
        Assert.Equal("UnLink", link.icon);
        Assert.Equal("Break Link", link.tooltip);
        NoExceptions();
    }
}
