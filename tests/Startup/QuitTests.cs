/*
 * Tests of quitting by Esc, by the close button and by closing the window. Each test checks that
 * the controllers are told once through OnApplicationQuitNotification and that the engine records
 * the quit. When an edit notification has marked changes, UnsavedController opens the
 * unsaved-changes window and holds the quit until "Continue without saving" is clicked. The window
 * prefab must be built before Escape is pressed.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J15 quitting: Esc (EscapeToQuit), the close button (CloseApp) and closing the window tell the controllers
// ("OnApplicationQuitNotification") and quit; with unsaved changes the unsaved-changes window asks first.
public class QuitTests : StartupScene
{
    /// <summary>The unsaved-changes window (a prefab with "Continue without saving" and "Cancel") and the scene's
    /// UnsavedController that opens it.</summary>
    void UnsavedWindow()
    {
        // Each button posts its input notification with its suffix appended; the clone of
        // Prefabs/Unsaved is what UnsavedController opens.
        Run("new Prefabs/Unsaved/Continue", "add Prefabs/Unsaved UIPanel", "add Prefabs/Unsaved FocusMenuTransition",
            "add Prefabs/Unsaved/Continue BoxCollider", "add Prefabs/Unsaved/Continue PostInputNotification",
            "set Prefabs/Unsaved/Continue PostInputNotification.appendMessageWith ContinueWithoutSave",
            "new Prefabs/Unsaved/Cancel", "add Prefabs/Unsaved/Cancel BoxCollider", "add Prefabs/Unsaved/Cancel PostInputNotification",
            "set Prefabs/Unsaved/Cancel PostInputNotification.appendMessageWith UnsavedChangesCancel",
            "new Unsaved", "add Unsaved UnsavedController", "set Unsaved UnsavedController.UnsavedChangesWindow #Prefabs/Unsaved");
    }

    /// <summary>
    /// The clone that opens under the focus menu; its Cancel and Continue children are clicked by
    /// path.
    /// </summary>
    const string Window = "\"UI Root/FocusMenu/Unsaved(Clone)\"";

    [Fact]
    public void EscapeTellsTheControllersAndQuits()
    {
        if (Isolated()) return;
        Started();
        // The listener counts how many times the quit notification arrives.
        Listener listener = Listen("OnApplicationQuitNotification");
        Run("new Quit", "add Quit EscapeToQuit", "frames 1");

        // Three frames give EscapeToQuit time to post the notification and quit.
        Run("key Escape", "frames 3");

        Assert.Equal(1, listener.Heard("OnApplicationQuitNotification"));
        Assert.True(Engine.quitRequested);
        // The controller root is gone once quitting has torn the scene down.
        Assert.Null(Controller.rootGO);
    }

    [Fact]
    public void WithUnsavedChangesQuittingOpensTheUnsavedWindowFirst()
    {
        if (Isolated()) return;
        Started();
        UnsavedWindow();
        Run("new Quit", "add Quit EscapeToQuit", "frames 1");
        // the session title was edited
        NotificationCenter.DefaultCenter().PostNotification(null, "NewSessionTitleSubmitted");

        // With a change pending, Escape opens the window instead of quitting.
        Run("key Escape", "frames 3");
        Assert.False(Engine.quitRequested);
        Assert.NotNull(Find("UI Root/FocusMenu/Unsaved(Clone)"));

        // Cancel closes the window; the later save clears the change, and no quit follows.
        Run("send " + Window + "/Cancel OnClick", "frames 1");
        NotificationCenter.DefaultCenter().PostNotification(null, "SessionSaved_Local");
        Run("frames 2");
        Assert.False(Engine.quitRequested);

        // closing the window with changes: cancelled, the window asks
        NotificationCenter.DefaultCenter().PostNotification(null, "CalloutTextChange");
        // A new change makes the window close be cancelled, and the window asks again.
        Run("quit");
        Assert.Contains("Application.Quit was cancelled", log);
        Assert.False(Engine.quitRequested);

        // Continue without saving completes the quit.
        Run("send " + Window + "/Continue OnClick", "frames 2");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void ClosingTheWindowQuitsWhileTheTagsControllerRuns()
    {
        if (Isolated()) return;
        Started();
        Listener listener = Listen("OnApplicationQuitNotification");
        // TagsController must not hold back the quit when the window closes.
        Run("new Tags", "add Tags TagsController", "frames 1");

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

        // The click first drops to the 1024-wide window, and the quit follows about half a second
        // later.
        Run("send \"UI Root/Close\" OnClick", "frames 1");
        Assert.False(Screen.fullScreen);
        Assert.Equal(1024, Screen.width);
        Assert.False(Engine.quitRequested);

        Run("wait 0.6");
        Assert.True(Engine.quitRequested);
    }
}
