/*
 * Tests of a preset anatomy-group button, which loads a session saved in a file and shows only the
 * objects that session names. Group writes the session XML and a frame-list resource, then builds
 * the button with scripted Run commands. Each test sets up the scene and the "Body" model before
 * calling Group, since the button acts on objects that must already exist. In the second test the
 * scene has unsaved edits, so the click waits on a dialog before anything changes.
 */
using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J213 preset anatomy group.
public class AnatomyGroupTests : AnatomyTest
{
    /// <summary>
    /// Each active object ID is the model name and the object name joined by a tab, the same form
    /// Ids builds. Only heart and lung are listed, so skull should end up hidden.
    /// </summary>
    const string HeartSession =
        "<AnatomySession><sessionName>Heart</sessionName><currentState><activeObjects>"
        + "<string>Body\theart</string><string>Body\tlung</string></activeObjects></currentState><dataVersion>5</dataVersion></AnatomySession>";

    /// <summary>A preset group button of the anatomy-group menu, with the session it applies.</summary>
    void Group(string session)
    {
        string file = Path.Combine(dataFolder, "heart.xml");
        File.WriteAllText(file, session);
        WriteResource("Groups/heartFrames.xml", "<ArrayOfInt><int>3</int></ArrayOfInt>");
        Run("new Groups/Heart", "add Groups/Heart BoxCollider", "add Groups/Heart AnatomyGroup",
            "set Groups/Heart AnatomyGroup.Title Heart", "set Groups/Heart AnatomyGroup.ResourceFileToUse Groups/heartFrames",
            "set Groups/Heart AnatomyGroup.ResourceSessionToUse @" + file, "frames 1");
    }

    [Fact]
    public void ClickingAGroupStartsANewSessionWithItsObjects()
    {
        if (Isolated()) return;
        Scene();
        Body("skull", "heart", "lung");
        // Skull is the only active object before the click, so the test can see the group replace
        // the active objects rather than add to them.
        SceneObjectController.use.SetActiveObjectList(new System.Collections.Generic.List<string> { "Body\tskull" });
        Run("frames 1");
        Assert.True(Shown("skull"));
        Group(HeartSession);

        Run("send Groups/Heart OnClick", "wait 2");

        Assert.True(Shown("heart"));
        Assert.True(Shown("lung"));
        Assert.False(Shown("skull"));
        Assert.Equal("Heart", SessionManager.use.currentSessionTitle);
        // A session started from a group is expected to be one the user can save.
        Assert.True(SessionManager.use.sessionCanBeSaved);
        NoExceptions();
    }

    /// <summary>An edit made: the scene's unsaved-changes guard has something to ask about.</summary>
    void UnsavedEdits()
    {
        Run("set Unsaved UnsavedController.UnsavedChangesExist true", "frames 1");
    }

    [Fact]
    public void WithUnsavedChangesTheGroupWaitsForTheUser()
    {
        if (Isolated()) return;
        Scene();
        Body("skull", "heart", "lung");
        Group(HeartSession);
        // Unsaved changes are set after the button exists and before it is clicked, so the click
        // meets the guard.
        UnsavedEdits();

        Run("send Groups/Heart OnClick", "wait 2");
        Assert.NotNull(Find("UI Root/FocusMenu/Unsaved(Clone)"));
        // While the dialog is open the session has not been applied yet.
        Assert.False(Shown("heart"));

        // Pressing Continue on the dialog is what finally applies the group's session.
        Run("send \"UI Root/FocusMenu/Unsaved(Clone)/Continue\" OnClick", "wait 2");
        Assert.True(Shown("heart"));
        Assert.True(Shown("lung"));
        NoExceptions();
    }
}
