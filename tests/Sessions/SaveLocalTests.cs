/*
 * Drives the Save-As window and the tool bar's Save through the shared session scene, then checks
 * what they leave on disk and in the managers. Each test builds the two-bone lesson with
 * MakeLesson, saves it, and reads the .cas file back with Utilities.Deserialize to compare the
 * title, appearances, slides or positions. The first test also checks what a first save leaves
 * behind: the slide audio copied beside the session, the folder kept in PlayerPrefs, the session
 * marked saved and not web-saved, and the unsaved flag cleared. The second follows the overwrite
 * popup, then a later Save that needs no window.
 */
using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J53 Save to a local file: the Save-As window's local browser (SaveSessionBrowser_Local) ending in
// SessionManager.SaveSession_local(path), and the tool bar's Save ("ClickOnSaveSession").
public class SaveLocalTests : SessionScene
{
    /// <summary>
    /// Path of the overwrite popup the local browser raises; its Message, Cancel and WarningOK
    /// children are used below.
    /// </summary>
    const string Popup = SaveAs + "/Local/Browser/Popup";

    [Fact]
    public void SavingUnderATypedNameWritesTheSessionAndItsSlideAudioAndRemembersTheFolder()
    {
        if (Isolated()) return;
        FullScene();
        MakeLesson();
        string audio = Path.Combine(dataFolder, "voice.wav");
        // The audio file holds only the text RIFF, so the copy written beside the session can be
        // matched by content.
        File.WriteAllText(audio, "RIFF");
        var clip = new SlideMediaData.AudioMedia(audio);
        PresenterController.use.focusedSlide.slideMediaData.audioClips.Add(clip);   // what the slide's audio button adds
        // The lesson and the added clip count as edits, so the save below is what must clear this
        // flag.
        Assert.True(UnsavedController.use.UnsavedChangesExist);

        SaveToFile("skull");

        // SaveToFile types only the name; the browser starts in Documents and the .cas extension
        // is added to the name.
        string file = Path.Combine(Documents, "skull.cas");
        AnatomySession saved = Utilities.Deserialize<AnatomySession>(File.ReadAllText(file));
        Assert.Equal("Skull lesson", saved.sessionName);
        // Two appearances come from the two SetColor calls in MakeLesson; the two slides are the
        // applied first slide and the one ClickOnMakeNewSlide added.
        Assert.Equal(2, saved.currentState.appearances.Count);
        Assert.Equal(2, saved.slides.Count);
        // The clip is copied beside the session file, named by its guid plus .wav, and is then
        // flagged as saved.
        Assert.Equal("RIFF", File.ReadAllText(Path.Combine(Documents, clip.guid + ".wav")));
        Assert.True(clip.hasBeenSaved);
        Assert.Equal(Documents, PlayerPrefs.GetString("lastSavedDirectory"));
        Assert.Equal(file, SessionManager.use.lastPath);
        Assert.True(SessionManager.use.hasBeenSaved);
        Assert.False(SessionManager.use.isWebSaved);
        Assert.False(UnsavedController.use.UnsavedChangesExist);
        Assert.False(Exists(SaveAs));
    }

    [Fact]
    public void TheSaveButtonAsksWhereTheFirstTimeAndAFileClickedIsReplacedOnlyWhenConfirmed()
    {
        if (Isolated()) return;
        FullScene();
        MakeLesson();
        // An existing skull.cas with the text old gives the browser a row to click and forces the
        // overwrite confirmation.
        string file = Path.Combine(Documents, "skull.cas");
        File.WriteAllText(file, "old");

        // The session has no saved path yet, so Save opens the Save-As window.
        Click("UI Root/Toolbar/Save");
        Run("wait 1");
        GameObject row = FileRows()["skull.cas"];
        Click(row);
        // In the Save-As browser the row's button is labelled Save, and clicking the row of an
        // existing file raises the popup.
        Assert.Equal("Save", row.GetComponent<OpenSessionDirectoryItem>().OpenButton.GetComponentInChildren<UILabel>().text);
        Assert.Contains("already exists", Get<UILabel>(Popup + "/Message").text);
        Click(Find(Popup + "/Cancel"));
        Assert.Equal("old", File.ReadAllText(file));

        // The row is clicked again, because Cancel dismissed the first request; WarningOK then
        // writes the lesson over the old text.
        Click(row);
        Click(Find(Popup + "/WarningOK"));
        Run("wait 1");
        Assert.False(Exists(SaveAs));
        Assert.Equal("Skull lesson", Utilities.Deserialize<AnatomySession>(File.ReadAllText(file)).sessionName);

        // Moving Bone2 to (1, -2, 0) is a new edit; with a path already set, Save writes straight
        // to skull.cas and Save-As never opens.
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone2, new Vector3(1f, -2f, 0f), Quaternion.identity));
        Run("wait 1");
        Click("UI Root/Toolbar/Save");
        Run("wait 1");

        Assert.False(Exists(SaveAs));
        AnatomySession saved = Utilities.Deserialize<AnatomySession>(File.ReadAllText(file));
        Assert.Contains(saved.currentState.positionAndOrientations, p => p.objectID == Bone2 && p.position == new Vector3(1f, -2f, 0f));
    }
}
