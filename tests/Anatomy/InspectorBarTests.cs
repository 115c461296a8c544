using System.Linq;
using BrideDor;
using UnityEngine;
using Xunit;

// J225 inspector bar.
public class InspectorBarTests : InspectorTest
{
    /// <summary>The viewer/editor switch of the tool bar.</summary>
    void ModeButton()
    {
        Run("new ModeButton/Icon", "add ModeButton/Icon UISprite", "new ModeButton/Label", "add ModeButton/Label UILabel",
            "add ModeButton UIWidget", "add ModeButton BoxCollider", "add ModeButton UIButton", "set ModeButton UIButton.tweenTarget #ModeButton/Icon",
            "add ModeButton ViewerEditorUI_UpdateIcon", "set ModeButton ViewerEditorUI_UpdateIcon.icon #ModeButton/Icon:UISprite",
            "set ModeButton ViewerEditorUI_UpdateIcon.label #ModeButton/Label:UILabel", "frames 1");
    }

    [Fact]
    public void TheBarShowsThePanelOfTheModeAndSelectionAndLaysItsWidgetsOutSideBySide()
    {
        if (Isolated()) return;
        Editor();
        ModeButton();
        Run("send ModeButton OnClick", "wait 2");
        Assert.Equal(InspectorController.ShownPanel.none, InspectorController.use.shownPanel);
        Assert.Empty(Shown());

        Run("send ModeButton OnClick", "wait 2");
        Assert.Equal(InspectorController.ShownPanel.general, InspectorController.use.shownPanel);
        Assert.Equal(new[] { "ActionsWidget", "GroupsWidget" }, Shown());
        UIWidget actions = Shown<UIWidget>(0), groups = Shown<UIWidget>(1);
        int total = actions.width + groups.width + 5;
        Assert.Equal(total, Get<UIWidget>("UI Root/Inspector/Content").width);
        Assert.Equal(Mathf.RoundToInt(-0.5f * total), (int)actions.transform.localPosition.x);
        Assert.Equal(actions.transform.localPosition.x + actions.width + 5, groups.transform.localPosition.x);
        Assert.Equal(1f, actions.alpha);

        Pick(Model + "lung");
        Assert.Equal(InspectorController.ShownPanel.anatomy, InspectorController.use.shownPanel);

        // while a collection streams in, no panel; when it is in, the selection is dropped
        Post("AssetStreamingStarted", null);
        Run("wait 2");
        Assert.Equal(InspectorController.ShownPanel.none, InspectorController.use.shownPanel);
        Assert.Empty(Shown());
        Post("AssetStreamingIsComplete", null);
        Run("wait 2");
        Assert.Empty(ObvoRa.CASelection.use.selection);
        Assert.Equal(InspectorController.ShownPanel.general, InspectorController.use.shownPanel);
        NoExceptions();
    }
}
