/*
 * Builds the slide card's title, text and URL inputs and the description field under the scene
 * from script commands. It then types into them by clicks and key presses and checks where the
 * text lands: the slide's fields, the card's labels, the posted notifications and the undo stack.
 * TextParts edits the Prefabs/Slide template before Load, and the tests reach the inputs under the
 * card clone at Card. An empty SlideURL_on file in streaming assets decides whether the URL input
 * stays shown. Both tests pass exceptions traced to TitleSelectsItself.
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
    /// Card is the cloned slide card under the strip; Description is the text field shown below the
    /// scene.
    /// </summary>
    const string Card = Strip + "/Slide(Clone)";
    const string Description = "UI Root/Description";

    /// <summary>A new slide card's title input selects itself when it is enabled, and NGUI tells it so before its Start
    /// has found its input.</summary>
    const string TitleSelectsItself = "SlideUI_TitleInput.OnSelect";

    // Records what the inputs post.
    class Listener : MonoBehaviour
    {
        /// <summary>
        /// Keeps notifications in the order they arrive, so the exact sequence can be compared.
        /// </summary>
        public List<string> heard = new List<string>();
        void Start()
        {
            foreach (string name in new[] { "SlideTitleModified", "SlideUrlModified", "NewSessionDescriptionSubmitted" })
                NotificationCenter.DefaultCenter().AddObserver(this, name);
        }
        /// <summary>
        /// n.data carries the value from before the change, which is why a fresh slide gives "title
        /// was ''".
        /// </summary>
        void SlideTitleModified(Notification n) { heard.Add("title was '" + n.data + "'"); }
        void SlideUrlModified(Notification n) { heard.Add("url was '" + n.data + "'"); }
        void NewSessionDescriptionSubmitted(Notification n) { heard.Add("description '" + n.data + "'"); }
    }

    // An input field with its hint, at a place of its own right of the card (in front of it).
    void Field(string path, float y)
    {
        // Quoting the path lets names with spaces, such as "UI Root/…", pass through the command
        // parser as one argument.
        string q = "\"" + path + "\"";
        // The Hint child's UI_HideTextboxHint gets this field through the "#path" reference form,
        // the same form the later set commands use for links.
        Run("new " + q,
            "set " + q + " Transform.localPosition 300," + F(y) + ",-1",
            "add " + q + " BoxCollider",
            "set " + q + " BoxCollider.size 150,30,1",
            "add " + q + " UILabel",
            "add " + q + " UIInput",
            "add \"" + path + "/Hint\" UILabel",
            "add \"" + path + "/Hint\" UI_HideTextboxHint",
            "set \"" + path + "/Hint\" UI_HideTextboxHint.input \"#" + path + "\"");
    }

    /// <summary>The card's title, text and URL inputs, and the slide text shown under the scene.</summary>
    void TextParts(bool showUrl)
    {
        Field("Prefabs/Slide/TitleInput", 30f);
        Field("Prefabs/Slide/TextInput", 0f);
        Field("Prefabs/Slide/UrlInput", -30f);
        // The title input is given a link to the text input through slideTextUI.
        Run("add Prefabs/Slide/TitleInput SlideUI_TitleInput", "set Prefabs/Slide/TitleInput SlideUI_TitleInput.slideTextUI #Prefabs/Slide/TextInput",
            "add Prefabs/Slide/TextInput SlideUI_SlideTextInput", "add Prefabs/Slide/UrlInput SlideUI_UrlInput");
        // The label field sits at local y 0 under a Description parent that is moved to y -400,
        // below the scene.
        Field(Description + "/Label", 0f);
        Run("set \"" + Description + "\" Transform.localPosition 0,-400,0",
            "add \"" + Description + "\" BoxCollider",
            "add \"" + Description + "\" UIButton",
            "add \"" + Description + "\" DisplaySlideDiscription",
            "set \"" + Description + "\" DisplaySlideDiscription.myLabel \"#" + Description + "/Label:UILabel\"",
            "set \"" + Description + "\" DisplaySlideDiscription.myHint \"#" + Description + "/Label/Hint:UI_HideTextboxHint\"");
        // Only when showUrl is set is the empty marker file written; without it the URL input is
        // expected to be inactive.
        if (showUrl)
        {
            Directory.CreateDirectory(Application.streamingAssetsPath);
            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "SlideURL_on"), "");
        }
    }

    /// <summary>Clicks into an input, types the text over what it holds and presses a key.</summary>
    void Type(string path, string text, string key = "Return")
    {
        // The 0.3 s wait lets the click select the input before its value is replaced, and "frames
        // 2" lets the key's submit or cancel run.
        ClickUI(Find(path));
        Run("wait 0.3", "set \"" + path + "\" UIInput.value \"" + text + "\"", "key " + key, "frames 2");
    }

    [Fact]
    public void TitleTextAndUrlTypedOnTheCardGoIntoTheSlideWithUndo()
    {
        if (Isolated()) return;
        Scene();
        TextParts(true);
        Run("new Listener");
        Listener listener = Find("Listener").AddComponent<Listener>();
        Load();
        PresenterSlide slide = PresenterController.use.firstSlide;
        // Clicking the slide focuses it, so the card's inputs edit this slide.
        ClickUI(slide.gameObject);
        Run("wait 3");

        Type(Card + "/TitleInput", "Skull");
        Type(Card + "/TextInput", "Look at the jaw");
        Type(Card + "/UrlInput", "http://example.com/skull");
        Run("wait 1");

        Assert.Equal("Skull", slide.title);
        Assert.Equal("Skull", Get<UILabel>(Card + "/Title").text);
        Assert.Equal("Look at the jaw", slide.text);
        Assert.Equal("http://example.com/skull", slide.url);
        Assert.Equal("Look at the jaw", Get<UILabel>(Description + "/Label").text);
        // Only the title and URL inputs post, each with its old value; the text input posts
        // neither notification.
        Assert.Equal(new[] { "title was ''", "url was ''" }, listener.heard);
        // One undo step per committed field: title, text, then URL.
        Assert.Equal(3, UndoManager.use.undoCount);

        // Undo takes back the most recent step, the URL, first; the text keeps its value.
        UndoManager.use.Undo();
        Run("frames 1");
        Assert.Equal(string.Empty, slide.url);
        Assert.Equal("Look at the jaw", slide.text);
        NoExceptions(TitleSelectsItself);
    }

    [Fact]
    public void EscapeRevertsTheUrlHidesWithoutItsFlagAndTheTextUnderTheSceneEditsTheFocusedSlide()
    {
        if (Isolated()) return;
        Scene();
        TextParts(false);
        Run("new Listener");
        Listener listener = Find("Listener").AddComponent<Listener>();
        Load();
        PresenterSlide slide = PresenterController.use.firstSlide;
        ClickUI(slide.gameObject);
        Run("wait 3");
        // No SlideURL_on file was written, so the card's URL input is inactive.
        Assert.False(Find(Card + "/UrlInput").activeSelf);

        Type(Card + "/TitleInput", "Skull");
        // Escape cancels the edit: the input returns to the committed "Skull" and the slide keeps
        // it.
        Type(Card + "/TitleInput", "Jaw", "Escape");
        Assert.Equal("Skull", Get<UIInput>(Card + "/TitleInput").value);
        Assert.Equal("Skull", slide.title);

        Run("mouse 100 100 0", "frames 4");   // a click on the background ends the title's editing
        // The field under the scene edits the focused slide, copies the text into the card's text
        // input and posts NewSessionDescriptionSubmitted.
        Type(Description + "/Label", "Under the scene");
        Assert.Equal("Under the scene", slide.text);
        Assert.Equal("Under the scene", Get<UIInput>(Card + "/TextInput").value);
        Assert.Contains("description 'Under the scene'", listener.heard);
        NoExceptions(TitleSelectsItself);
    }
}
