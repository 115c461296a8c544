/*
 * Saves a lesson to a local file and reads it back with Utilities.Deserialize. One test calls
 * SaveSession_local directly and checks the file, the copied slide audio, the remembered folder
 * and the saved flags. The other checks that the tool bar's Save opens Save As the first time,
 * then writes over lastPath without a window.
 */
using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J53 Save to a local file: SessionManager.SaveSession_local(path) and the tool bar's Save ("ClickOnSaveSession").
public class SaveLocalTests : SessionScene
{
    [Fact]
    public void SavingWritesTheSessionAndItsSlideAudioAndRemembersTheFolder()
    {
        if (Isolated()) return;
        FullScene();
        MakeLesson();
        string audio = Path.Combine(dataFolder, "voice.wav");
        // A four-byte file is enough; the test only checks that it is copied byte for byte.
        File.WriteAllText(audio, "RIFF");
        var clip = new SlideMediaData.AudioMedia(audio);
        PresenterController.use.focusedSlide.slideMediaData.audioClips.Add(clip);   // what the slide's audio button adds
        // Adding the clip counts as an unsaved change, which the save must clear.
        Assert.True(UnsavedController.use.UnsavedChangesExist);

        string file = Path.Combine(Folder(), "skull.cas");
        SessionManager.use.SaveSession_local(file);

        AnatomySession saved = Utilities.Deserialize<AnatomySession>(File.ReadAllText(file));
        Assert.Equal("Skull lesson", saved.sessionName);
        Assert.Equal(2, saved.currentState.appearances.Count);
        Assert.Equal(2, saved.slides.Count);
        // The audio is copied next to the session file, named by the clip's guid with .wav.
        Assert.Equal("RIFF", File.ReadAllText(Path.Combine(Folder(), clip.guid + ".wav")));
        Assert.True(clip.hasBeenSaved);
        // The save folder is stored as lastSavedDirectory.
        Assert.Equal(Folder(), PlayerPrefs.GetString("lastSavedDirectory"));
        Assert.Equal(file, SessionManager.use.lastPath);
        Assert.True(SessionManager.use.hasBeenSaved);
        Assert.False(SessionManager.use.isWebSaved);
        Assert.False(UnsavedController.use.UnsavedChangesExist);
    }

    [Fact]
    public void TheSaveButtonAsksWhereTheFirstTimeThenSavesOverTheSameFile()
    {
        if (Isolated()) return;
        FullScene();
        MakeLesson();
        string file = Path.Combine(Folder(), "skull.cas");

        Run("send \"UI Root/Toolbar/Save\" OnClick", "wait 1");
        // With no lastPath, Save only opens Save As and writes no file.
        Assert.True(Exists(SaveAs));
        Assert.False(File.Exists(file));

        // the Save-As window's local panel saves under the name chosen, and the window closes
        SessionManager.use.SaveSession_local(file);
        Run("send \"" + SaveAs + "/Close\" OnClick", "wait 1");
        Assert.False(Exists(SaveAs));

        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone2, new Vector3(1f, -2f, 0f), Quaternion.identity));
        Run("wait 1", "send \"UI Root/Toolbar/Save\" OnClick", "wait 1");

        // The second Save goes straight to lastPath, so no window opens and the file now holds
        // Bone2's new position.
        Assert.False(Exists(SaveAs));
        AnatomySession saved = Utilities.Deserialize<AnatomySession>(File.ReadAllText(file));
        Assert.Contains(saved.currentState.positionAndOrientations, p => p.objectID == Bone2 && p.position == new Vector3(1f, -2f, 0f));
    }
}
