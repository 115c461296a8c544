/*
 * Checks the slide card's audio row. With the SlideAudio_on file present, the row shows. A .wav
 * chosen through the "Add audio file" dialog joins the slide's media and plays and stops with
 * Play. Saving a session copies it beside the session under its guid name, and it still plays
 * after the picked file is deleted. Delete removes it. Without that file the row stays inactive,
 * and an add with no file picked leaves the slide without clips.
 */
using System.IO;
using System.Text;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J67 Slide audio: a .wav picked in the file dialog goes with the slide, plays, and is saved beside the session.
public class SlideAudioTests : PresenterScene
{
    /// <summary>
    /// The card made from Prefabs/Slide under the strip gets Unity's clone name, Slide(Clone).
    /// </summary>
    const string Card = Strip + "/Slide(Clone)";

    /// <summary>The card's audio row: the clip's name, Add (the label's button), Play and Delete.</summary>
    void AudioRow()
    {
        // The label doubles as the Add button. It shows the clip's name, or "Add Audio Clip" when
        // there is none.
        Run("add Prefabs/Slide/Audio UIWidget",
            "add Prefabs/Slide/Audio/Row UIWidget",
            "add Prefabs/Slide/Audio/Row/Label UILabel",
            "add Prefabs/Slide/Audio SlideUI_AudioInput",
            "set Prefabs/Slide/Audio SlideUI_AudioInput.audioLabel #Prefabs/Slide/Audio/Row/Label");
        Button("Prefabs/Slide/Audio/Row/Label", "Prefabs/Slide/Audio", "ClickOnAddAudio");
        Button("Prefabs/Slide/Audio/Row/Play", "Prefabs/Slide/Audio", "ClickOnPlayAudio");
        Button("Prefabs/Slide/Audio/Row/Delete", "Prefabs/Slide/Audio", "ClickOnDeleteAudio");
        Run("set Prefabs/Slide/Audio SlideUI_AudioInput.audioPlayButton #Prefabs/Slide/Audio/Row/Play",
            "set Prefabs/Slide/Audio SlideUI_AudioInput.audioDeleteButton #Prefabs/Slide/Audio/Row/Delete");
    }

    /// <summary>A short mono 8 kHz 16-bit WAV file of the given number of samples.</summary>
    string Wav(string name, int samples)
    {
        // Writes a 44-byte PCM WAV header and then the samples.
        string path = Path.Combine(dataFolder, "home", name);
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            // The RIFF size counts the 36 header bytes that follow it plus the data. For 800
            // samples that is 36 + 1600 = 1636.
            w.Write(36 + 2 * samples);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            // The fmt chunk is 16 bytes long: format 1 (PCM), one channel, 8000 Hz, 16000 bytes a
            // second (8000 × 2), two-byte frames and 16 bits a sample.
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data"));
            // The data size is two bytes a sample, 1600 for 800 samples.
            w.Write(2 * samples);
            for (int i = 0; i < samples; i++) w.Write((short)(i * 100));
        }
        return path;
    }

    /// <summary>
    /// Writes an empty SlideAudio_on file into StreamingAssets. The first test calls this before
    /// the scene is built.
    /// </summary>
    void AudioOn()
    {
        Directory.CreateDirectory(Application.streamingAssetsPath);
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "SlideAudio_on"), "");
    }

    [Fact]
    public void AWavPickedForTheSlidePlaysStopsAndIsSavedBesideTheSession()
    {
        if (Isolated()) return;
        AudioOn();
        Scene();
        AudioRow();
        Load();
        PresenterSlide slide = PresenterController.use.firstSlide;
        Assert.Equal("Add Audio Clip", Get<UILabel>(Card + "/Audio/Row/Label").text);
        Assert.False(Find(Card + "/Audio/Row/Play").activeSelf);

        string wav = Wav("heart.wav", 800);
        // The gui step supplies the wav path to the "Add audio file" dialog that the label's click
        // opens.
        Run("gui \"Add audio file\" " + wav, "send \"" + Card + "/Audio/Row/Label\" OnClick", "frames 2");
        SlideMediaData.AudioMedia clip = Assert.Single(slide.slideMediaData.audioClips);
        Assert.Equal(wav, clip.originalFilePath);
        Assert.Equal("heart.wav", Get<UILabel>(Card + "/Audio/Row/Label").text);
        Assert.True(Find(Card + "/Audio/Row/Play").activeSelf);

        Run("send \"" + Card + "/Audio/Row/Play\" OnClick", "wait 0.5");
        AudioSource source = Get<AudioSource>(Card + "/Audio");
        Assert.True(source.isPlaying);
        // 800 samples in the clip show the whole file was read.
        Assert.Equal(800, source.clip.samples);
        // A second Play click stops the clip.
        Run("send \"" + Card + "/Audio/Row/Play\" OnClick", "wait 0.5");
        Assert.False(source.isPlaying);

        // saving the session copies the clip beside it, under the clip's guid; it then plays from there
        string folder = Path.Combine(dataFolder, "home", "Documents");
        SessionManager.use.SaveSession_local(Path.Combine(folder, "Heart.csSession"));
        Assert.True(File.Exists(Path.Combine(folder, clip.GetGuidFilename())));
        Assert.True(clip.hasBeenSaved);
        // With the picked file deleted, the next play has to come from the copy saved beside the
        // session.
        File.Delete(wav);
        Run("send \"" + Card + "/Audio/Row/Play\" OnClick", "wait 0.5");
        Assert.True(source.isPlaying);
        Assert.Equal(800, source.clip.samples);

        Run("send \"" + Card + "/Audio/Row/Delete\" OnClick", "frames 1");
        Assert.Empty(slide.slideMediaData.audioClips);
        Assert.Equal("Add Audio Clip", Get<UILabel>(Card + "/Audio/Row/Label").text);
        NoExceptions("PelteTo.User.Start");   // saving asks the account, which needs the start scene's licence controller
    }

    [Fact]
    public void WithoutItsFlagTheAudioRowIsHiddenAndACancelledDialogAddsNothing()
    {
        if (Isolated()) return;
        Scene();
        AudioRow();
        Load();
        // Without SlideAudio_on, the card's audio part is inactive after Load.
        Assert.False(Find(Card + "/Audio").activeSelf);

        Get<SlideUI_AudioInput>(Card + "/Audio").ClickOnAddAudio();   // the dialog closed without a file
        Run("frames 2");
        Assert.Empty(PresenterController.use.firstSlide.slideMediaData.audioClips);
        NoExceptions();
    }
}
