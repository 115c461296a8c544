/*
 * Checks which panel the inspector bar shows for each mode and selection, and how its widgets are
 * laid out. The first mode switch shows no panel, switching back shows the general panel, and
 * picking the lung shows the anatomy panel. It also checks that streaming hides every panel and
 * that the end of streaming drops the selection.
 */
using System.Linq;
using BrideDor;
using UnityEngine;
using Xunit;

// J225 inspector bar.
public class InspectorBarTests : InspectorTest
{
    [Fact]
    public void TheBarShowsThePanelOfTheModeAndSelectionAndLaysItsWidgetsOutSideBySide()
    {
        if (Isolated()) return;
        Editor();
        Click("UI Root/ModeSwitch");
        Run("wait 2");
        Assert.Equal(InspectorController.ShownPanel.none, InspectorController.use.shownPanel);
        Assert.Empty(Shown());

        Click("UI Root/ModeSwitch");
        Run("wait 2");
        Assert.Equal(InspectorController.ShownPanel.general, InspectorController.use.shownPanel);
        // the scene's DICOM viewer gives the general panel its toggle
        Assert.Equal(new[] { "ToggleWidget", "ActionsWidget", "GroupsWidget" }, Shown());
        UIWidget toggles = Shown<UIWidget>(0), actions = Shown<UIWidget>(1), groups = Shown<UIWidget>(2);
        // The content width is the sum of the three widget widths plus a gap of 5 between each
        // pair, 10 in all.
        int total = toggles.width + actions.width + groups.width + 10;
        Assert.Equal(total, Get<UIWidget>("UI Root/Inspector/Content").width);
        // The row is centred: with widths 100, 200 and 150 the total is 460, so the first widget
        // starts at -230.
        Assert.Equal(Mathf.RoundToInt(-0.5f * total), (int)toggles.transform.localPosition.x);
        // Each following widget starts 5 past the right edge of the one before it.
        Assert.Equal(toggles.transform.localPosition.x + toggles.width + 5, actions.transform.localPosition.x);
        Assert.Equal(actions.transform.localPosition.x + actions.width + 5, groups.transform.localPosition.x);
        Assert.Equal(1f, actions.alpha);

        Pick(Model + "lung");
        Assert.Equal(InspectorController.ShownPanel.anatomy, InspectorController.use.shownPanel);

        // while a collection streams in, no panel; when it is in, the selection is dropped
        Post("AssetStreamingStarted", null);
        Run("wait 2");
        // While streaming, the bar shows no panel and no widgets.
        Assert.Equal(InspectorController.ShownPanel.none, InspectorController.use.shownPanel);
        Assert.Empty(Shown());
        Post("AssetStreamingIsComplete", null);
        Run("wait 2");
        Assert.Empty(ObvoRa.CASelection.use.selection);
        Assert.Equal(InspectorController.ShownPanel.general, InspectorController.use.shownPanel);
        NoExceptions();
    }
}
