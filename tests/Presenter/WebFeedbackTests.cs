/*
 * Builds five feedback card templates and a WebFeedbackController on a strip 400 wide, then checks
 * which card clones the strip holds as slides get focus. The InitCard shows at start, a FinalCard
 * shows when the focused slide is the last one, and a SlideCard shows otherwise. A SlideCard
 * starts right of the strip, reaches zero in about a second, and shows the slide title, or its own
 * label text when the slide has none.
 */
using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J73 Web presenter feedback strip: a card per focused slide (slide, or final on the last) slides in from the right.
public class WebFeedbackTests : PresenterScene
{
    const string Strip2 = "UI Root/WebFeedback";

    void FeedbackStrip()
    {
        // Each template gets a widget and a WebFeedack_DestroyGO before the prefab command below
        // turns it into a prefab.
        foreach (string card in new[] { "Init", "Quiz", "Assembly", "Slide", "Final" })
            Run("add Prefabs/" + card + "Card UIWidget", "add Prefabs/" + card + "Card WebFeedack_DestroyGO");
        // "Next slide" is the label's own text; only the SlideCard has a label wired to myLabel.
        Run("add Prefabs/SlideCard/Label UILabel", "set Prefabs/SlideCard/Label UILabel.text \"Next slide\"",
            "add Prefabs/SlideCard WebFeedback_SlideFeedback", "set Prefabs/SlideCard WebFeedback_SlideFeedback.myLabel #Prefabs/SlideCard/Label");
        foreach (string card in new[] { "Init", "Quiz", "Assembly", "Slide", "Final" }) Run("prefab Prefabs/" + card + "Card Prefabs/" + card + "Card");
        Run("add \"" + Strip2 + "\" UIWidget",
            "set \"" + Strip2 + "\" UIWidget.width 400",
            "add \"" + Strip2 + "\" WebFeedbackController",
            "set \"" + Strip2 + "\" WebFeedbackController.initializingGO #Prefabs/InitCard",
            "set \"" + Strip2 + "\" WebFeedbackController.quizGO #Prefabs/QuizCard",
            "set \"" + Strip2 + "\" WebFeedbackController.assemblyGO #Prefabs/AssemblyCard",
            "set \"" + Strip2 + "\" WebFeedbackController.slideGO #Prefabs/SlideCard",
            "set \"" + Strip2 + "\" WebFeedbackController.finalGO #Prefabs/FinalCard");
    }

    /// <summary>
    /// Lists the strip's direct children by name in hierarchy order; instantiated cards carry the
    /// "(Clone)" suffix.
    /// </summary>
    static List<string> Cards() { return Find(Strip2).transform.Cast<Transform>().Select(t => t.name).ToList(); }

    [Fact]
    public void EachFocusedSlideSlidesItsCardInWithTheTitle()
    {
        if (Isolated()) return;
        Scene();
        FeedbackStrip();
        Run("frames 1");
        // Before Load only the initializing card is on the strip, once a frame has run.
        Assert.Equal(new[] { "InitCard(Clone)" }, Cards());
        Load();
        Assert.Equal(new[] { "FinalCard(Clone)" }, Cards());   // the only slide is the last

        Post("ClickOnMakeNewSlide", 1);
        Post("ClickOnMakeNewSlide", 2);
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        slides[0].GetComponent<SlideUI_ManageUI>().title = "Intro";
        // Focusing the last of three slides still gives only a FinalCard.
        ClickUI(slides[2].gameObject);
        Run("wait 1.1");
        Assert.Equal(new[] { "FinalCard(Clone)" }, Cards());

        ClickUI(slides[0].gameObject);
        // Single fails unless there is exactly one SlideCard clone.
        Transform card = Find(Strip2).transform.Cast<Transform>().Single(t => t.name == "SlideCard(Clone)");
        // This is read right after the click, before the card's slide-in has run.
        Assert.True(card.localPosition.x > 350f, "it starts right of the strip, at " + card.localPosition);
        Assert.Equal("Intro", card.GetComponentInChildren<UILabel>().text);
        Run("wait 1.1");
        Assert.Equal(Vector3.zero, card.localPosition);
        Assert.Equal(new[] { "SlideCard(Clone)" }, Cards());   // the final card went down and away

        // The same card object is checked again: its label text changes rather than a new card
        // appearing.
        ClickUI(slides[1].gameObject);
        Run("wait 1.1");
        Assert.Equal("Next slide", card.GetComponentInChildren<UILabel>().text);   // no title: the card's own text
        NoExceptions();
    }
}
