using PelteTo;
using UnityEngine;
using Xunit;

// J15 quitting: Esc (EscapeToQuit), the close button (CloseApp) and closing the window tell the controllers
// ("OnApplicationQuitNotification") and quit; with unsaved changes the CA scene's unsaved-changes window asks first.
public class QuitTests : StartupScene
{
    const string Window = "UI Root/FocusMenu/Unsaved(Clone)";

    [Fact]
    public void EscapeTellsTheControllersAndQuits()
    {
        if (Isolated()) return;
        Started();
        Listener listener = Listen("OnApplicationQuitNotification");
        Run("new Quit", "add Quit EscapeToQuit", "frames 1");

        Run("key Escape", "frames 3");

        Assert.Equal(1, listener.Heard("OnApplicationQuitNotification"));
        Assert.True(Engine.quitRequested);
        Assert.Null(Controller.rootGO);
    }

    [Fact]
    public void WithUnsavedChangesQuittingOpensTheUnsavedWindowFirst()
    {
        if (Isolated()) return;
        CAScene();
        Run("new Quit", "add Quit EscapeToQuit", "frames 1");
        // the session title typed (in editor mode, where it takes a click)
        Type("UI Root/SessionTitle", "Arm");
        Run("key Return", "frames 2");

        Run("key Escape", "frames 3");
        Assert.False(Engine.quitRequested);
        Assert.NotNull(Find("UI Root/FocusMenu/Unsaved(Clone)"));

        Click(Window + "/Cancel");
        Assert.False(Engine.quitRequested);

        // closing the window with the changes still there: cancelled, the window asks
        Run("quit");
        Assert.Contains("Application.Quit was cancelled", log);
        Assert.False(Engine.quitRequested);

        // once the window has slid in
        Run("wait 1");
        Click(Window + "/Continue");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void ClosingTheWindowQuitsWhileTheTagsControllerRuns()
    {
        if (Isolated()) return;
        Started();
        Listener listener = Listen("OnApplicationQuitNotification");
        // an object with tags: the program starts its tags controller
        Bone("Jaw");
        Run("frames 1");
        Assert.True(Exists("_TagsController"));

        Run("quit");

        Assert.DoesNotContain("Application.Quit was cancelled", log);
        Assert.True(Engine.quitRequested);
        Assert.Equal(1, listener.Heard("OnApplicationQuitNotification"));
    }

    [Fact]
    public void TheCloseButtonLeavesFullscreenThenQuits()
    {
        if (Isolated()) return;
        Started();
        Screen.SetResolution(1920, 1080, true);
        Run("new \"UI Root/Close\"", "add \"UI Root/Close\" BoxCollider", "add \"UI Root/Close\" CloseApp", "frames 1");

        Run("send \"UI Root/Close\" OnClick", "frames 1");
        Assert.False(Screen.fullScreen);
        Assert.Equal(1024, Screen.width);
        Assert.False(Engine.quitRequested);

        Run("wait 0.6");
        Assert.True(Engine.quitRequested);
    }
}
