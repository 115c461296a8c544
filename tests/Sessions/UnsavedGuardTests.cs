/*
 * Checks that the unsaved-changes guard holds back an open while edits are pending. Saved() sets
 * up a saved lesson in skull.cas and a one-object session, heart.cas, beside it, so each test
 * starts with the flag clear. A test then makes an edit, opens heart.cas from the Open browser and
 * answers the Unsaved window. Save writes the edit and then carries out the waiting open; Cancel
 * closes the window and drops the waiting open. Changes made in viewer mode set no flag, and
 * without the flag the open goes ahead with no window.
 */
using System.IO;
using System.Collections.Generic;
using PelteTo;
using UnityEngine;
using Xunit;

// J59 Unsaved-changes guard: UnsavedController flags edits, shows its window before a session replaces the edited one,
// and carries out the waiting open after "SessionSaved_Local" or "ClickContinueWithoutSave".
public class UnsavedGuardTests : SessionScene
{
    /// <summary>
    /// Path of the guard's window; Exists and activeInHierarchy on it tell whether it was shown or
    /// closed.
    /// </summary>
    const string Unsaved = "UI Root/FocusMenu/Unsaved(Clone)";

    void OpenFromBrowser(string name)
    {
        // Opens the file browser from the tool bar, clicks the named file's row and allows two
        // seconds for either the open or the guard window.
        Click("UI Root/Toolbar/Menu");
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Click(FileRows()[name]);
        Run("wait 2");
    }

    /// <summary>The lesson saved to skull.cas, and heart.cas beside it.</summary>
    string Saved()
    {
        FullScene();
        MakeLesson();
        // Saving through Save-As clears the unsaved flag, so no edit is pending when a test
        // begins.
        SaveToFile("skull");
        // heart.cas shows only Bone2 under the title Heart, so the tests can tell from Bone1 and
        // the title which session is shown.
        File.WriteAllText(Path.Combine(Documents, "heart.cas"), SessionXml("Heart", "", Bone2));
        return Path.Combine(Documents, "skull.cas");
    }

    [Fact]
    public void AfterAnEditOpeningAnotherSessionWaitsUntilTheEditIsSaved()
    {
        if (Isolated()) return;
        string file = Saved();
        Assert.False(UnsavedController.use.UnsavedChangesExist);

        AppearanceController.use.SetColor(Color.yellow, new List<GameObject> { Anatomy(Bone1) });   // an edit with undo
        Assert.True(UnsavedController.use.UnsavedChangesExist);
        OpenFromBrowser("heart.cas");

        // The guard window is up and the skull lesson is still shown, so the open is waiting.
        Assert.True(Exists(Unsaved));
        Assert.Equal("Skull lesson", SessionManager.use.currentSessionTitle);
        Assert.True(Anatomy(Bone1).activeSelf);

        Click(Unsaved + "/Save");
        Run("wait 2");
        // Save writes the yellow edit into skull.cas, as the components of Color.yellow, and only
        // then opens heart.cas.
        Assert.Contains("<color>1,0.92156863,0.015686275,1</color>", File.ReadAllText(file));
        Assert.Equal("Heart", SessionManager.use.currentSessionTitle);
        Assert.False(Anatomy(Bone1).activeSelf);
    }

    [Fact]
    public void CancelClosesTheWindowAndForgetsTheWaitingSessionAndViewerChangesAreNoEdits()
    {
        if (Isolated()) return;
        Saved();
        // Submitting a new title counts as an edit.
        Post("NewSessionTitleSubmitted");
        Assert.True(UnsavedController.use.UnsavedChangesExist);
        OpenFromBrowser("heart.cas");
        Assert.True(Exists(Unsaved));

        Click(Unsaved + "/Cancel");
        Run("wait 1");
        Assert.False(Find(Unsaved).activeInHierarchy);   // the window closes
        // A direct save after Cancel opens nothing, because the waiting heart.cas was dropped; the
        // title stays the skull lesson's.
        SessionManager.use.SaveSession_local(Path.Combine(Documents, "other.cas"));
        Run("wait 2");
        Assert.Equal("Skull lesson", SessionManager.use.currentSessionTitle);

        ViewerEditorController.use.mode = ViewerEditorController.Mode.Viewer;
        AppearanceController.use.SetColor(Color.yellow, new List<GameObject> { Anatomy(Bone1) });
        Assert.False(UnsavedController.use.UnsavedChangesExist);
        // The old window is destroyed so that Exists below shows only whether the guard raised it
        // again.
        UnityEngine.Object.Destroy(Find(Unsaved));
        OpenFromBrowser("heart.cas");
        Assert.False(Exists(Unsaved));
        Assert.Equal("Heart", SessionManager.use.currentSessionTitle);
    }
}
