/*
 * Tests that typing into a slide card's title, text and URL inputs updates the slide, the card's
 * title bar and the description label under the scene. A Listener records three notifications
 * together with their data. UrlOn writes the SlideURL_on flag file before the program starts so
 * the URL input appears; the second test leaves the file out and sees the input hidden. Each edit
 * adds one undo step, and Undo reverts the latest edit first. Escape while typing reverts the
 * title. Typing into the description under the scene edits the focused slide.
 */
using System.Collections.Generic;
using System.IO;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J64 Edit slide title, text, URL: the card's inputs and the slide text shown under the scene.
public class SlideTextTests : PresenterScene
{
    /// <summary>
    /// The label under the scene that shows the focused slide's text.
    /// </summary>
    const string Description = "UI Root/Description";

    // Records what the inputs post.
    class Listener : MonoBehaviour
    {
        /// <summary>
        /// Keeps the notifications in the order they arrive, so the test can compare the whole
        /// sequence.
        /// </summary>
        public List<string> heard = new List<string>();
        void Start()
        {
            foreach (string name in new[] { "SlideTitleModified", "SlideUrlModified", "NewSessionDescriptionSubmitted" })
                NotificationCenter.DefaultCenter().AddObserver(this, name);
        }
        /// <summary>
        /// These notifications carry the value from before the edit, so a first edit is heard as an
        /// empty string.
        /// </summary>
        void SlideTitleModified(Notification n) { heard.Add("title was '" + n.data + "'"); }
        void SlideUrlModified(Notification n) { heard.Add("url was '" + n.data + "'"); }
        void NewSessionDescriptionSubmitted(Notification n) { heard.Add("description '" + n.data + "'"); }
    }

    /// <summary>Slides show their URL with the StreamingAssets flag SlideURL_on.</summary>
    static void UrlOn()
    {
        // The folder may not exist yet, and WriteAllText would fail without it.
        Directory.CreateDirectory(Application.streamingAssetsPath);
        // The file is written empty: only its presence matters.
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "SlideURL_on"), "");
    }

    static GameObject Input(PresenterSlide slide, string name) { return Part(slide, "Details/Text/" + name); }

    [Fact]
    public void TitleTextAndUrlTypedOnTheCardGoIntoTheSlideWithUndo()
    {
        if (Isolated()) return;
        // The flag is written before Scene starts the program.
        UrlOn();
        Scene();
        Run("new Listener");
        Listener listener = Find("Listener").AddComponent<Listener>();
        Load();
        PresenterSlide slide = PresenterController.use.firstSlide;
        Tap(slide);
        Run("wait 3");
        Details(slide);

        Type(Input(slide, "TitleInput"), "Ann.Lee@example.org");   // an address: its dots and at sign are kept
        Type(Input(slide, "TextInput"), "Look at the jaw");
        Type(Input(slide, "UrlInput"), "http://example.com/skull");
        Run("wait 1");

        Assert.Equal("Ann.Lee@example.org", slide.title);
        Assert.Equal("Ann.Lee@example.org", Part(slide, "Title").GetComponent<UILabel>().text);
        Assert.Equal("Look at the jaw", slide.text);
        Assert.Equal("http://example.com/skull", slide.url);
        Assert.Equal("Look at the jaw", Get<UILabel>(Description + "/Label").text);
        // Only the title and URL edits post here, and the text edit posts nothing; both posts
        // carry empty old values.
        Assert.Equal(new[] { "title was ''", "url was ''" }, listener.heard);
        // Three edits give three undo steps.
        Assert.Equal(3, UndoManager.use.undoCount);

        // Undo reverts the latest edit, the URL, and leaves the text as typed.
        Undo();
        Assert.Equal(string.Empty, slide.url);
        Assert.Equal("Look at the jaw", slide.text);
        NoExceptions();
    }

    [Fact]
    public void EscapeRevertsTheUrlHidesWithoutItsFlagAndTheTextUnderTheSceneEditsTheFocusedSlide()
    {
        if (Isolated()) return;
        Scene();
        Run("new Listener");
        Listener listener = Find("Listener").AddComponent<Listener>();
        Load();
        PresenterSlide slide = PresenterController.use.firstSlide;
        Tap(slide);
        Run("wait 3");
        Details(slide);
        // Without the flag file, the URL input stays inactive.
        Assert.False(Input(slide, "UrlInput").activeSelf);

        Type(Input(slide, "TitleInput"), "Skull");
        // Escape while typing Jaw puts back Skull in both the input and the slide.
        Type(Input(slide, "TitleInput"), "Jaw", "Escape");
        Assert.Equal("Skull", Input(slide, "TitleInput").GetComponent<UIInput>().value);
        Assert.Equal("Skull", slide.title);

        Run("mouse 100 100 0", "frames 4");   // a click on the background ends the title's editing
        // Editing under the scene writes the focused slide's text, copies it into the card's
        // TextInput and posts NewSessionDescriptionSubmitted.
        Type(Find(Description), "Under the scene");
        Assert.Equal("Under the scene", slide.text);
        Assert.Equal("Under the scene", Input(slide, "TextInput").GetComponent<UIInput>().value);
        // Contains is used because the title edit was heard too.
        Assert.Contains("description 'Under the scene'", listener.heard);
        NoExceptions();
    }
}
