using PelteTo;
using UnityEngine;
using Xunit;

// J20 the author toolbar: AdjustGUIForEditorAndViewer shows the toolbar in editor mode and parks it in viewer mode,
// offers Move on zSpace and Pan/Orbit/Zoom elsewhere, and titles it by platform and product. Its tools take their clicks
// in front of a model at any zoom.
public class AuthorToolbarTests : StartupScene
{
    const string Bar = "AuthorToolbar";

    float ToolAlpha(string tool) { return Get<UIWidget>(Tools + tool).alpha; }
    bool ToolEnabled(string tool) { return Get<BoxCollider>(Tools + tool).enabled; }
    string Title { get { return Get<UILabel>(Bar + "/Title").text; } }
    UIWidget.Pivot Place { get { return Get<CADisplayAnchor>(Bar).myAnchorPivot; } }

    [Fact]
    public void TheToolbarShowsInEditorModeAndIsParkedInViewerMode()
    {
        if (Isolated()) return;
        Started();
        Run("wait 3");
        Assert.Equal(UIWidget.Pivot.BottomRight, Place);

        Click(ModeSwitch);
        Run("wait 0.6");
        Assert.Equal(UIWidget.Pivot.Center, Place);
        Assert.InRange(Get<UIWidget>(Bar).alpha, 0f, 0.9f);
        Run("wait 0.5");
        Assert.Equal(1f, Get<UIWidget>(Bar).alpha);
        Assert.Equal("Author", Title);
        Assert.Equal("Title_VELLANEXAnatomy", Get<UISprite>(Bar + "/TitleImage").spriteName);
        Assert.True(ToolEnabled("Pan") && ToolEnabled("Orbit") && ToolEnabled("Zoom"));
        Assert.False(ToolEnabled("Move"));
        Assert.Equal(0f, ToolAlpha("Move"));
        Assert.Equal("Pan", UI_RadioButton.GetToggledButtonName("ActionPanel"));
        Assert.Equal(306, Get<UIWidget>(Bar + "/ActionPanel").topAnchor.absolute);

        Click(ModeSwitch);
        Run("wait 0.3");
        Assert.InRange(Get<UIWidget>(Bar).alpha, 0f, 0.9f);
        Run("wait 0.5");
        Assert.Equal(UIWidget.Pivot.BottomRight, Place);
        NoExceptions();
    }

    [Fact]
    public void AToolTakesItsClickOverAModelThatFillsTheView()
    {
        if (Isolated()) return;
        Started();
        Click(ModeSwitch);
        Run("wait 2");
        string bone = Bone("Bone1", size: 2f);
        Run("frames 2");
        Wheel(bone, 0.5f);
        Run("frames 30");
        Wheel(bone, 0.5f);
        Run("frames 30");

        // the model is what the focus camera finds under the tool
        Vector3 at = Place(Find(Tools + "Mark"));
        RaycastHit hit;
        Assert.True(Physics.Raycast(Find(Cam).GetComponent<Camera>().ScreenPointToRay(at), out hit) && hit.collider.gameObject == Find(bone));
        Click(Tools + "Mark");
        Assert.Equal("Mark", UI_RadioButton.GetToggledButtonName("ActionPanel"));

        // parked (the viewer), the same
        Click(ModeSwitch);
        Run("wait 2");
        Assert.Equal(UIWidget.Pivot.BottomRight, Place);
        Click(Tools + "Orbit");
        Assert.Equal("Orbit", UI_RadioButton.GetToggledButtonName("ActionPanel"));
    }

    [Fact]
    public void TheProductPicksTheTitleImage()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("set Settings ProductManager.product QuareRa", "wait 10");
        Click(ModeSwitch);
        Run("wait 1");
        Assert.Equal("Author", Title);
        Assert.Equal("Title_VELLANEXScience", Get<UISprite>(Bar + "/TitleImage").spriteName);
    }
}
