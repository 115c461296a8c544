using ObvoRa;
using UnityEngine;
using Xunit;

// J18 the viewer/editor switch: the toolbar button (or the viewer's close button) toggles the mode and author state;
// the icon and tooltip flip and the viewer's bar moves to the mode's position; the mode follows the author state.
public class ViewerEditorTests : StartupScene
{
    Vector3 ViewerBar { get { return Find("UI Root/Viewer").transform.localPosition; } }

    [Fact]
    public void TheSwitchButtonTogglesTheModeAndTheToolbarFollows()
    {
        if (Isolated()) return;
        Started();
        Assert.True(ViewerEditorController.use.isInViewerMode);
        Assert.Equal("Icon_Viewer", ModeIcon);
        Assert.Equal("Switch to Editor", Get<UILabel>("UI Root/ModeSwitch/Tooltip").text);
        Assert.Equal(new Vector3(0, -480, 0), ViewerBar);

        Click(ModeSwitch);
        Run("wait 1");

        Assert.True(ViewerEditorController.use.isInEditorMode);
        Assert.True(ObvoRaSimState.use.isAuthoring);
        Assert.Equal("Icon_Editor", ModeIcon);
        Assert.Equal("Icon_Editor", Get<UIButton>("UI Root/ModeSwitch").normalSprite);
        Assert.Equal("Switch to Viewer", Get<UILabel>("UI Root/ModeSwitch/Tooltip").text);
        Assert.Equal(new Vector3(0, -700, 0), ViewerBar);
        Assert.Equal(1f, Get<UIWidget>("UI Root/ModeSwitch").alpha);

        Click(ModeSwitch);
        Run("wait 1");
        Assert.True(ViewerEditorController.use.isInViewerMode);
        Assert.Equal("Icon_Viewer", ModeIcon);
        Assert.Equal(new Vector3(0, -480, 0), ViewerBar);
    }

    [Fact]
    public void TheViewersCloseButtonAndTheAuthorStateSetTheMode()
    {
        if (Isolated()) return;
        Started();

        Click("UI Root/Viewer/Close");
        Run("wait 1");
        Assert.True(ViewerEditorController.use.isInEditorMode);
        Assert.Equal("Icon_Editor", ModeIcon);

        // the author state changes elsewhere (sign-out, stored settings)
        ObvoRaSimState.use.isAuthoring = false;
        Run("wait 1");
        Assert.True(ViewerEditorController.use.isInViewerMode);
        Assert.Equal("Icon_Viewer", ModeIcon);
        Assert.Equal(new Vector3(0, -480, 0), ViewerBar);
    }
}
