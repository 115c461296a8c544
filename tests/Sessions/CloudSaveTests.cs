/*
 * Covers saving a lesson to the cloud through the Save-As window's web panel and re-saving a
 * session that was opened from the cloud. Every test signs in with a fresh account and builds the
 * lesson, then reads the object at Key straight from the S3 folder to see what was written. The
 * first test checks the stored session's content and the new file record. The second checks the
 * empty-title error and the overwrite prompt, whose confirmation replaces the object and sends
 * DeleteFile. The third checks that the toolbar's Save writes back to the same key without adding
 * a file record.
 */
using System.IO;
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

// J47 Save to the cloud: the Save-As window's web panel (SaveSessionBrowser_Web.ClickOnSave) and SessionManager's re-save
// of a web-saved session, through WebSessionDirectory to S3 and the DrariVo file records.
public class CloudSaveTests : SessionScene
{
    /// <summary>
    /// Object key for the title 'Skull lesson'; each test reads what was stored from it.
    /// </summary>
    const string Key = "user-1/public/root/skull_lesson.caSession";

    void SignedInLesson()
    {
        RegisterAccount("ann@school.example", "secret123");
        FullScene();
        SignIn("ann@school.example", "secret123");
        MakeLesson();
    }

    [Fact]
    public void SavingToTheCloudStoresTheSessionAndMarksItWebSaved()
    {
        if (Isolated()) return;
        SignedInLesson();

        SaveToCloud("Skull lesson", "Bones of the skull");

        // The stored object is a serialized CASession whose Content is itself a serialized
        // AnatomySession, so two deserializations are needed to reach the appearances.
        CASession stored = CASession.DeserializeStringToCASession(File.ReadAllText(S3Object(Key)));
        Assert.Equal("Skull lesson", stored.SessionName);
        AnatomySession session = Utilities.Deserialize<AnatomySession>(stored.Content);
        Assert.Equal(2, session.currentState.appearances.Count);
        Assert.Equal("ann@school.example", session.sessionCreator);
        Assert.Contains("action=CreateFileAndFolder", requests);
        Assert.Contains("Title=Skull lesson", requests);
        Assert.True(SessionManager.use.hasBeenSaved);
        Assert.True(SessionManager.use.isWebSaved);
        // A successful save closes the Save-As window, and the refreshed sign-in holds exactly one
        // file record.
        Assert.False(Exists(SaveAs));
        // the sign-in is refreshed and lists the new file
        CAFile file = Assert.Single(WebSessionDirectory.Instance.AWSSession.Content.Folders.Single().Files);
        Assert.Equal("Bones of the skull", file.Description);
    }

    [Fact]
    public void AnEmptyTitleIsRefusedAndAnExistingOneAsksBeforeOverwriting()
    {
        if (Isolated()) return;
        SignedInLesson();
        SaveToCloud("", "");
        // An empty title stops the save with this error; OK returns to the web panel with nothing
        // stored.
        Assert.Equal("Uh oh, Session title cannot be empty", Get<UILabel>(SaveAs + "/Error/Label").text);
        Assert.True(Find(SaveAs + "/Error").activeSelf);
        Click(SaveAs + "/Error/OK");
        Assert.True(Find(SaveAs + "/Web").activeSelf);
        Click(SaveAs + "/Close");
        Run("wait 1");
        SaveToCloud("Skull lesson", "First");

        // Moving Bone2 to (1, -2, 0) changes the session, so finding the text '1,-2,0' in the
        // stored object shows which save reached storage.
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone2, new Vector3(1f, -2f, 0f), Quaternion.identity));
        Run("wait 1");
        SaveToCloud("Skull lesson", "Second");
        Assert.Equal("Overwrite File?", Get<UILabel>(SaveAs + "/Confirm/Message").text);
        Assert.False(Find(SaveAs + "/LowerContainer").activeSelf);
        // Cancel brings the lower container back and leaves the first save's object untouched.
        Click(SaveAs + "/Confirm/Cancel");
        Assert.True(Find(SaveAs + "/LowerContainer").activeSelf);
        Assert.DoesNotContain("1,-2,0", File.ReadAllText(S3Object(Key)));

        Click(SaveAs + "/Web/Save");
        Click(SaveAs + "/Confirm/OK");
        Run("wait 4");
        Assert.Contains("1,-2,0", File.ReadAllText(S3Object(Key)));
        // After overwriting there is still a single file record, now with the new description, and
        // a DeleteFile request was part of the overwrite.
        Assert.Equal("Second", WebSessionDirectory.Instance.AWSSession.Content.Folders.Single().Files.Single().Description);
        Assert.Contains("action=DeleteFile", requests);
    }

    [Fact]
    public void TheSaveButtonSavesASessionOpenedFromTheCloudBackThere()
    {
        if (Isolated()) return;
        SignedInLesson();
        SaveToCloud("Skull lesson", "Bones of the skull");
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Click(Window + "/Tabs/User");
        Run("wait 1");
        Click(WebRows()["Skull lesson"]);
        Run("wait 3");
        Assert.True(SessionManager.use.isWebSaved);

        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone2, new Vector3(1f, -2f, 0f), Quaternion.identity));
        Run("wait 1");
        Click("UI Root/Toolbar/Save");
        Run("wait 4");

        // On a web-saved session, Save writes straight back to the same key without opening
        // Save-As, and the folder still holds one file.
        Assert.False(Exists(SaveAs));
        Assert.Contains("1,-2,0", File.ReadAllText(S3Object(Key)));
        Assert.Single(WebSessionDirectory.Instance.AWSSession.Content.Folders.Single().Files);
    }
}
