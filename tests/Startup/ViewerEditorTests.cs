/*
 * Builds a Tools panel with ViewerEditor_SetUIPosition, placed at y 100 for the editor and y -200
 * for the viewer. It then drives the mode and reads the controller's mode, the author flag, the
 * switch icon and tooltip, and the panel's local position. The first test clicks the switch twice
 * and expects a round trip. The second uses the viewer's close button, then sets isAuthoring
 * directly, showing that the mode follows the author state without any click.
 */
using ObvoRa;
using UnityEngine;
using Xunit;

// J18 the viewer/editor switch: the toolbar button (or the viewer's close button) toggles the mode and author state;
// the icon and tooltip flip and the panels move to the mode's position; the mode follows the author state.
public class ViewerEditorTests : StartupScene
{
    /// <summary>
    /// The two positions differ only in y, so ToolsPosition tells which mode the panel was last
    /// placed for.
    /// </summary>
    void Panels()
    {
        Run("new \"UI Root/Tools\"", "add \"UI Root/Tools\" ViewerEditor_SetUIPosition",
            "set \"UI Root/Tools\" ViewerEditor_SetUIPosition.editorPosition 0,100,0",
            "set \"UI Root/Tools\" ViewerEditor_SetUIPosition.viewerPosition 0,-200,0", "frames 2");
    }

    Vector3 ToolsPosition { get { return Find("UI Root/Tools").transform.localPosition; } }

    [Fact]
    public void TheSwitchButtonTogglesTheModeAndTheToolbarFollows()
    {
        if (Isolated()) return;
        Started();
        Panels();
        Assert.True(ViewerEditorController.use.isInViewerMode);
        Assert.Equal("Icon_Viewer", ModeIcon);
        Assert.Equal("Switch to Editor", Get<UILabel>("UI Root/ModeSwitch/Tooltip").text);
        // The scene starts in viewer mode, so the panel already sits at the viewer position.
        Assert.Equal(new Vector3(0, -200, 0), ToolsPosition);

        Run("send " + ModeSwitch + " OnClick", "wait 1");

        Assert.True(ViewerEditorController.use.isInEditorMode);
        Assert.True(ObvoRaSimState.use.isAuthoring);
        Assert.Equal("Icon_Editor", ModeIcon);
        Assert.Equal("Icon_Editor", Get<UIButton>("UI Root/ModeSwitch").normalSprite);
        Assert.Equal("Switch to Viewer", Get<UILabel>("UI Root/ModeSwitch/Tooltip").text);
        Assert.Equal(new Vector3(0, 100, 0), ToolsPosition);
        Assert.Equal(1f, Get<UIWidget>("UI Root/ModeSwitch").alpha);

        Run("send " + ModeSwitch + " OnClick", "wait 1");
        Assert.True(ViewerEditorController.use.isInViewerMode);
        Assert.Equal("Icon_Viewer", ModeIcon);
        Assert.Equal(new Vector3(0, -200, 0), ToolsPosition);
    }

    [Fact]
    public void TheViewersCloseButtonAndTheAuthorStateSetTheMode()
    {
        if (Isolated()) return;
        Started();
        Panels();

        // The viewer's close message switches to editor mode just as the toolbar switch does.
        Run("send \"UI Root/Viewer\" ClickOnClose", "wait 1");
        Assert.True(ViewerEditorController.use.isInEditorMode);
        Assert.Equal("Icon_Editor", ModeIcon);

        // the author state changes elsewhere (sign-out, stored settings)
        ObvoRaSimState.use.isAuthoring = false;
        // No message is sent here; the second of waiting is what lets the mode and panel catch up
        // with the changed flag.
        Run("wait 1");
        Assert.True(ViewerEditorController.use.isInViewerMode);
        Assert.Equal("Icon_Viewer", ModeIcon);
        Assert.Equal(new Vector3(0, -200, 0), ToolsPosition);
    }
}
