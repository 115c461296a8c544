using System.IO;
using System.Text;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J67 Slide audio: a .wav picked in the file dialog goes with the slide, plays, and is saved beside the session.
public class SlideAudioTests : PresenterScene
{
    const string Row = "Details/Audio/Row/";

    /// <summary>A short mono 8 kHz 16-bit WAV file of the given number of samples.</summary>
    string Wav(string name, int samples)
    {
        string path = Path.Combine(dataFolder, "home", name);
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(36 + 2 * samples);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(2 * samples);
            for (int i = 0; i < samples; i++) w.Write((short)(i * 100));
        }
        return path;
    }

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
        Load();
        PresenterSlide slide = PresenterController.use.firstSlide;
        Details(slide);
        Assert.Equal("Add Audio Clip", Part(slide, Row + "Label").GetComponent<UILabel>().text);
        Assert.False(Part(slide, Row + "Play").activeSelf);

        Tap(slide, Row + "Label");   // the dialog closed without a file
        Assert.Empty(slide.slideMediaData.audioClips);
        string wav = Wav("heart.wav", 800);
        Run("gui \"Add audio file\" " + wav);
        Tap(slide, Row + "Label");
        SlideMediaData.AudioMedia clip = Assert.Single(slide.slideMediaData.audioClips);
        Assert.Equal(wav, clip.originalFilePath);
        Assert.Equal("heart.wav", Part(slide, Row + "Label").GetComponent<UILabel>().text);
        Assert.True(Part(slide, Row + "Play").activeSelf);

        Tap(slide, Row + "Play");
        Run("wait 0.5");
        AudioSource source = Part(slide, "Details/Audio").GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        Assert.Equal(800, source.clip.samples);
        Tap(slide, Row + "Play");
        Run("wait 0.5");
        Assert.False(source.isPlaying);

        // saving the session copies the clip beside it, under the clip's guid; it then plays from there
        string folder = Path.Combine(dataFolder, "home", "Documents");
        SessionManager.use.SaveSession_local(Path.Combine(folder, "Heart.csSession"));
        Assert.True(File.Exists(Path.Combine(folder, clip.GetGuidFilename())));
        Assert.True(clip.hasBeenSaved);
        File.Delete(wav);
        Tap(slide, Row + "Play");
        Run("wait 0.5");
        Assert.True(source.isPlaying);
        Assert.Equal(800, source.clip.samples);

        Tap(slide, Row + "Delete");
        Assert.Empty(slide.slideMediaData.audioClips);
        Assert.Equal("Add Audio Clip", Part(slide, Row + "Label").GetComponent<UILabel>().text);
        NoExceptions("PelteTo.User.Start");   // saving asks the account, which needs the start scene's licence controller
    }

    [Fact]
    public void WithoutItsFlagTheAudioRowIsHidden()
    {
        if (Isolated()) return;
        Scene();
        Load();
        PresenterSlide slide = PresenterController.use.firstSlide;
        Details(slide);
        Assert.False(Part(slide, "Details/Audio").activeSelf);
        NoExceptions();
    }
}
