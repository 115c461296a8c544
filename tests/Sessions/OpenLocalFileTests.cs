using System.IO;
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

// J55 Open a local session file: the open-session window's local tab (OpenSessionBrowser_LocalTOC and its file list),
// the deprecated OpenFile_Local ("ClickOpenSession"), and the TOC's TOCFileBrowser.
public class OpenLocalFileTests : SessionScene
{
    const string UnsavedWindow = "UI Root/FocusMenu/Unsaved(Clone)";

    [Fact]
    public void ASessionSavedClearedAndOpenedThroughTheBrowserComesBackWhole()
    {
        if (Isolated()) return;
        FullScene();
        MakeLesson();
        var slides = PresenterController.use.GetAllSlideData().Select(d => d.guid).ToList();
        Assert.Equal(2, slides.Count);

        // saved under the name typed, then a new empty session
        SaveToFile("skull");
        SessionManager.use.ClearSession();
        // all gone once the note has faded (the new session's first slide, taken 0.1 s in while the note was still
        // fading, brings it back at its start-over 0.6 s in)
        Run("wait 0.55");
        Assert.False(Anatomy(Bone1).activeSelf);
        Assert.Empty(ShownNotes());

        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Assert.Equal(OpenSession_PanelManager.State.local, OpenSession_PanelManager.use.state);
        Click(FileRows()["skull.cas"]);
        // clearing deleted callouts and slides: the guard asks first (its window slides in)
        Run("wait 1");
        Click(UnsavedWindow + "/Continue");
        Run("wait 2");

        AssertLessonShown(slides);
        Assert.Equal(Path.Combine(Documents, "skull.cas"), SessionManager.use.lastPath);
        Assert.True(SessionManager.use.hasBeenSaved);
        Assert.True(Get<UIButton>("UI Root/Toolbar/Save").isEnabled);
        Assert.Equal(Documents, PlayerPrefs.GetString("lastOpenedDirectory"));
        Assert.Equal(FocusPanelLogic.FocusMenuManager.State.hidden, FocusPanelLogic.FocusMenuManager.use.state);
    }

    [Fact]
    public void AfterAFileThatFailsToOpenTheNextOneClickedOpensAndOneWindowIsOnShow()
    {
        if (Isolated()) return;
        Scene();
        Bones();
        File.WriteAllText(Path.Combine(Documents, "broken.cas"), "<AnatomySession><currentState><activeObjects>");
        File.WriteAllText(Path.Combine(Documents, "empty.cas"), "");
        File.WriteAllText(Path.Combine(Documents, "heart.cas"), SessionXml("Heart", "", Bone2));
        File.WriteAllText(Path.Combine(Documents, "both.cas"), SessionXml("Both", "", Bone1, Bone2));
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Click(FileRows()["heart.cas"]);
        Run("wait 2");
        Assert.Equal("Heart", SessionManager.use.currentSessionTitle);

        // Open again: a file that is not a session is refused and the session stays
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Click(FileRows()["broken.cas"]);
        Run("wait 2");
        Assert.Contains("[Error] Failed to get session", log);
        Assert.Equal("Heart", SessionManager.use.currentSessionTitle);
        Assert.True(Anatomy(Bone2).activeSelf);
        Assert.False(Anatomy(Bone1).activeSelf);

        // an empty file leaves the window on show, where the next file clicked opens
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Click(FileRows()["empty.cas"]);
        Run("wait 1");
        Assert.Contains("[Warning] File is empty", log);
        Assert.Equal(FocusPanelLogic.FocusMenuManager.State.shown, FocusPanelLogic.FocusMenuManager.use.state);
        Assert.Single(Find("UI Root/FocusMenu").GetComponentsInChildren<OpenSessionBrowser_LocalTOC>());
        Click(FileRows()["both.cas"]);
        Run("wait 2");
        Assert.Equal("Both", SessionManager.use.currentSessionTitle);
        Assert.True(Anatomy(Bone1).activeSelf);
        Assert.Equal(FocusPanelLogic.FocusMenuManager.State.hidden, FocusPanelLogic.FocusMenuManager.use.state);
    }

    [Fact]
    public void TheBrowserStartsInTheLastFolderUsedAndListsOnlyTheProductsSessions()
    {
        if (Isolated()) return;
        Scene();
        string saved = Folder("Saved"), opened = Folder("Opened");
        File.WriteAllText(Path.Combine(saved, "a.cas"), "");
        File.WriteAllText(Path.Combine(opened, "b.cas"), "");
        File.WriteAllText(Path.Combine(opened, "c.csSession"), "");
        File.WriteAllText(Path.Combine(Folder(), "d.cas"), "");

        // nothing stored: the user's documents
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Assert.Equal(Path.Combine(dataFolder, "home", "Documents") + "/", UniFileBrowserModelLogic.use.filePath);
        Assert.Contains("Sessions", FileRows().Keys);

        PlayerPrefs.SetString("lastSavedDirectory", saved);
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Assert.Equal(new[] { "a.cas" }, FileRows().Keys);

        // the folder last opened from wins; a product other than ObvoRa opens CyberScience sessions
        PlayerPrefs.SetString("lastOpenedDirectory", opened);
        Run("set Settings ProductManager.product QuareRa");
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Assert.Equal(new[] { "c.csSession" }, FileRows().Keys);

        // a folder that is gone: the documents again
        PlayerPrefs.SetString("lastOpenedDirectory", Path.Combine(dataFolder, "gone"));
        Run("set Settings ProductManager.product ObvoRa");
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Assert.Contains("Sessions", FileRows().Keys);
    }

    [Fact]
    public void TheOldOpenButtonAsksTheFileDialogOnlyForALicensedOrSignedInUser()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        Scene();
        Bones();
        File.WriteAllText(Path.Combine(Folder(), "heart.cas"), SessionXml("Heart", "", Bone2));
        PlayerPrefs.SetString("lastSavedDirectory", Folder());
        Run("new FileDialog", "add FileDialog UniFileBrowser",
            "new Toolbar/OpenOld", "add Toolbar/OpenOld BoxCollider", "add Toolbar/OpenOld PostInputNotification",
            "set Toolbar/OpenOld PostInputNotification.appendMessageWith OpenSession", "add Toolbar/OpenOld OpenFile_Local", "frames 1");

        // signed out, no standalone licence: the button does nothing
        Run("gui \"Open file\" heart.cas", "send Toolbar/OpenOld OnClick", "wait 2");
        Assert.NotEqual("Heart", SessionManager.use.currentSessionTitle);

        SignIn("ann@school.example", "secret123");
        Run("send Toolbar/OpenOld OnClick", "wait 2");
        Assert.Equal("Heart", SessionManager.use.currentSessionTitle);
        Assert.True(Anatomy(Bone2).activeSelf);
        Assert.False(Anatomy(Bone1).activeSelf);
        Assert.Equal(Path.Combine(Folder(), "heart.cas"), SessionManager.use.lastPath);
    }
}
