using PelteTo;
using UnityEngine;
using Xunit;

// J20 the author toolbar: AdjustGUIForEditorAndViewer shows the toolbar in editor mode and parks it in viewer mode,
// offers Move on zSpace and Pan/Orbit/Zoom elsewhere, and titles it by platform and product.
public class AuthorToolbarTests : StartupScene
{
    const string Bar = "\"UI Root/Author\"";

    void Toolbar()
    {
        Run("new DisplayPlane", "add DisplayPlane CADisplayPlane", "set DisplayPlane CADisplayPlane.focus #FocusRoot",
            "new \"UI Root/Author/Title\"", "add " + Bar + " UIWidget", "add " + Bar + " CADisplayAnchor",
            "add \"UI Root/Author/Title\" UILabel", "new \"UI Root/Author/TitleImage\"", "add \"UI Root/Author/TitleImage\" UISprite",
            "new \"UI Root/Author/ActionPanel\"", "add \"UI Root/Author/ActionPanel\" UIWidget");
        foreach (string tool in new[] { "Pan", "Orbit", "Zoom", "Move" })
        {
            string b = "\"UI Root/Author/ActionPanel/" + tool + "Button\"";
            Run("new " + b, "add " + b + " UIWidget", "add " + b + " BoxCollider", "add " + b + " UI_RadioButton",
                "set " + b + " UI_RadioButton.toggleGroupName ActionPanel", "set " + b + " UI_RadioButton.buttonName " + tool,
                "set " + b + " UI_RadioButton.isDefault " + (tool == "Pan"));
        }
        Run("add " + Bar + " AdjustGUIForEditorAndViewer");
        foreach (string tool in new[] { "pan", "orbit", "zoom", "move" })
            Run("set " + Bar + " AdjustGUIForEditorAndViewer." + tool + "Button \"#UI Root/Author/ActionPanel/"
                + char.ToUpper(tool[0]) + tool.Substring(1) + "Button\"");
        Run("set " + Bar + " AdjustGUIForEditorAndViewer.actionWidget \"#UI Root/Author/ActionPanel:UIWidget\"",
            "set " + Bar + " AdjustGUIForEditorAndViewer.guiTitle \"#UI Root/Author/Title:UILabel\"",
            "set " + Bar + " AdjustGUIForEditorAndViewer.titleImage \"#UI Root/Author/TitleImage:UISprite\"");
    }

    float ToolAlpha(string tool) { return Get<UIWidget>("UI Root/Author/ActionPanel/" + tool + "Button").alpha; }
    bool ToolEnabled(string tool) { return Get<BoxCollider>("UI Root/Author/ActionPanel/" + tool + "Button").enabled; }
    string Title { get { return Get<UILabel>("UI Root/Author/Title").text; } }
    UIWidget.Pivot Place { get { return Get<CADisplayAnchor>("UI Root/Author").myAnchorPivot; } }

    [Fact]
    public void TheToolbarShowsInEditorModeAndIsParkedInViewerMode()
    {
        if (Isolated()) return;
        Started();
        CAScene();
        ModeSwitchButton();
        Toolbar();
        Run("wait 3");
        Assert.Equal(UIWidget.Pivot.BottomRight, Place);

        Run("send " + ModeSwitch + " OnClick", "wait 0.6");
        Assert.Equal(UIWidget.Pivot.Center, Place);
        Assert.InRange(Get<UIWidget>("UI Root/Author").alpha, 0f, 0.9f);
        Run("wait 0.5");
        Assert.Equal(1f, Get<UIWidget>("UI Root/Author").alpha);
        Assert.Equal("Author", Title);
        Assert.Equal("Title_VELLANEXAnatomy", Get<UISprite>("UI Root/Author/TitleImage").spriteName);
        Assert.True(ToolEnabled("Pan") && ToolEnabled("Orbit") && ToolEnabled("Zoom"));
        Assert.False(ToolEnabled("Move"));
        Assert.Equal(0f, ToolAlpha("Move"));
        Assert.Equal("Pan", UI_RadioButton.GetToggledButtonName("ActionPanel"));
        Assert.Equal(306, Get<UIWidget>("UI Root/Author/ActionPanel").topAnchor.absolute);

        Run("send " + ModeSwitch + " OnClick", "wait 0.3");
        Assert.InRange(Get<UIWidget>("UI Root/Author").alpha, 0f, 0.9f);
        Run("wait 0.5");
        Assert.Equal(UIWidget.Pivot.BottomRight, Place);
        Assert.True(Thrown().Length == 0, Thrown());
    }

    [Fact]
    public void ThePlatformPicksTheToolsAndTheTitleAndTheProductTheImage()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("set Settings ProductManager.product QuareRa", "wait 15");
        CAScene();
        ModeSwitchButton();
        Toolbar();
        Run("wait 2");

        NotificationCenter.DefaultCenter().PostNotification(null, "SetPlatformToZSpace");
        Run("frames 1");
        Assert.Equal("zSpace", Title);
        Assert.Equal("Title_VELLANEXScience", Get<UISprite>("UI Root/Author/TitleImage").spriteName);
        Assert.True(ToolEnabled("Move"));
        Assert.Equal(1f, ToolAlpha("Move"));
        Assert.False(ToolEnabled("Pan") || ToolEnabled("Orbit") || ToolEnabled("Zoom"));
        Assert.Equal("Move", UI_RadioButton.GetToggledButtonName("ActionPanel"));
        Assert.Equal(239, Get<UIWidget>("UI Root/Author/ActionPanel").topAnchor.absolute);

        NotificationCenter.DefaultCenter().PostNotification(null, "SetPlatformToVR");
        Run("frames 1");
        Assert.Equal("Stereoscopic 3D Author", Title);
        Assert.Equal("Pan", UI_RadioButton.GetToggledButtonName("ActionPanel"));
    }
}
