/*
 * Exercises opening and deleting sessions from the cloud list in the open-session window's user
 * tab. Each test registers, builds the scene and signs in, makes a lesson and saves it to the
 * cloud, then reaches the user tab through the toolbar's Open button. The first test clears the
 * session and opens it again from its row, checking that the slides come back and that the session
 * counts as web-saved at its S3 key. The second copies a row's link, then walks the trash button's
 * cancel and confirm steps before a real delete.
 */
using System.IO;
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

// J46 Open or delete a cloud session: the open-session window's user tab (OpenSessionBrowser_WebTOC with
// DirectoryItem_Web rows), OpenSession_PanelManager.GetS3Session, and the rows' trash and link buttons.
public class CloudOpenDeleteTests : SessionScene
{
    void SignedIn()
    {
        RegisterAccount("ann@school.example", "secret123");
        FullScene();
        SignIn("ann@school.example", "secret123");
    }

    void UserTab()
    {
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Click(Window + "/Tabs/User");
        Run("wait 1");
    }

    [Fact]
    public void ASessionSavedToTheCloudIsListedAndOpensWhole()
    {
        if (Isolated()) return;
        SignedIn();
        MakeLesson();
        // Slide guids are captured before saving so that the reopened session can be compared
        // slide by slide.
        var slides = PresenterController.use.GetAllSlideData().Select(d => d.guid).ToList();
        SaveToCloud("Skull lesson", "Bones of the skull");
        SessionManager.use.ClearSession();
        Run("wait 1");

        // the greyed tab still answers a click, as the code has it
        UserTab();
        Assert.True(Find(Window + "/User").activeSelf);
        DirectoryItem_Web row = WebRows()["Skull lesson"].GetComponent<DirectoryItem_Web>();
        Assert.Equal("Bones of the skull", row.discription);
        Click(WebRows()["Skull lesson"]);
        // Right after the click the panel manager is in its spinner state while the session
        // downloads; after the wait it is back on the user state.
        Assert.Equal(OpenSession_PanelManager.State.spinner, OpenSession_PanelManager.use.state);
        Run("wait 3");

        AssertLessonShown(slides);
        Assert.True(SessionManager.use.isWebSaved);
        Assert.True(SessionManager.use.hasBeenSaved);
        // lastPath is the S3 key without extension: 'Skull lesson' becomes skull_lesson under the
        // account's public root folder.
        Assert.Equal("user-1/public/root/skull_lesson", SessionManager.use.lastPath);
        Assert.True(Get<UIButton>("UI Root/Toolbar/Save").isEnabled);
        Assert.Equal(OpenSession_PanelManager.State.user, OpenSession_PanelManager.use.state);
    }

    [Fact]
    public void TheTrashAsksFirstThenDeletesAndTheLinkIsCopied()
    {
        if (Isolated()) return;
        SignedIn();
        MakeLesson();
        SaveToCloud("Heart", "");
        SaveToCloud("Lungs", "");
        UserTab();
        // The row's path is trimmed of double quotes before child names such as Link and Trash are
        // appended to it.
        string heart = WebRow("Heart").Trim('"');

        Click(heart + "/Link");
        Assert.Equal("http://player.example/Web/4.1b.1492/Player.htm?session=http://sessions.example/user-1/public/root/heart.casession", GUIUtility.systemCopyBuffer);

        Click(heart + "/Trash");
        // Trash swaps the row's title for the confirm button; Cancel swaps it back and leaves the
        // stored object in place.
        Assert.True(Find(heart + "/ConfirmDelete").activeSelf);
        Assert.False(Find(heart + "/Title").activeSelf);
        Click(heart + "/CancelDelete");
        Assert.True(Find(heart + "/Title").activeSelf);
        Assert.True(File.Exists(S3Object("user-1/public/root/heart.caSession")));

        Click(heart + "/Trash");
        Click(heart + "/ConfirmDelete");
        // Confirming shows the row's spinner while DeleteFile is sent; after the wait the object
        // is gone from storage, the row is removed, and the signed-in session's only folder lists
        // just Lungs.
        Assert.True(Find(heart + "/Spinner").activeSelf);
        Run("wait 4");

        Assert.False(File.Exists(S3Object("user-1/public/root/heart.caSession")));
        Assert.Contains("action=DeleteFile", requests);
        Assert.Equal(new[] { "Lungs" }, WebRows().Keys);
        Assert.Equal(new[] { "Lungs" }, WebSessionDirectory.Instance.AWSSession.Content.Folders.Single().Files.Select(f => f.Title));
    }
}
