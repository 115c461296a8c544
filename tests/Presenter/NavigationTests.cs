/*
 * Tests the presenter's navigation bar and the feedback on each card. NavigationBar builds Next
 * and Previous buttons and the Count and Current labels under UI Root/Nav before Load(), and Shown
 * and Enabled read them back. The first test steps through three slides with Next and Previous and
 * times F9 auto-play, which wraps round to the first slide. The second test puts a tooltip prefab
 * and a transition dial on the slide prefab. It checks the dial's fill during a transition, the
 * tooltip texts, and how the count dims and comes back when all slides are cleared. The 3 s waits
 * after clicks outlast the 2 s transition.
 */
using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J68 Slide navigation and counters: Next and Previous, F9 auto-play, the slide count, the current slide's number, the
// dimmed count without slides, the card's tooltip and its transition dial.
public class NavigationTests : PresenterScene
{
    const string Nav = "UI Root/Nav";

    void NavigationBar()
    {
        // Paths are quoted because "UI Root" has a space. The buttons get a BoxCollider to take
        // clicks and a UIButton whose isEnabled the tests read. Count also carries the component
        // that dims it when there are no slides.
        Run("new \"" + Nav + "/Next\"", "add \"" + Nav + "/Next\" BoxCollider", "add \"" + Nav + "/Next\" UIButton", "add \"" + Nav + "/Next\" Presenter_NextSlide",
            "new \"" + Nav + "/Previous\"", "add \"" + Nav + "/Previous\" BoxCollider", "add \"" + Nav + "/Previous\" UIButton", "add \"" + Nav + "/Previous\" Presenter_PreviousSlide",
            "add \"" + Nav + "/Count\" UILabel", "add \"" + Nav + "/Count\" Presenter_SlideCount", "add \"" + Nav + "/Count\" Presenter_DimOnNoSlides",
            "add \"" + Nav + "/Current\" UILabel", "add \"" + Nav + "/Current\" Presenter_DisplayCurrentSlide");
    }

    string Shown(string label) { return Get<UILabel>(Nav + "/" + label).text; }

    bool Enabled(string button) { return Get<UIButton>(Nav + "/" + button).isEnabled; }

    [Fact]
    public void NextAndPreviousStepThroughTheSlidesAndF9PlaysThemByItself()
    {
        if (Isolated()) return;
        Scene();
        NavigationBar();
        Load();
        // Together with the slide Load() makes, these give three slides, as the count asserts.
        Post("ClickOnMakeNewSlide", 1);
        Post("ClickOnMakeNewSlide", 2);
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        ClickUI(slides[0].gameObject);
        Run("wait 3");
        Assert.Equal("3", Shown("Count"));
        Assert.Equal("1", Shown("Current"));
        // On the first slide only Next is enabled; on the last slide Next is disabled.
        Assert.False(Enabled("Previous"));
        Assert.True(Enabled("Next"));

        Run("send \"" + Nav + "/Next\" OnClick", "wait 3");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Assert.Equal("2", Shown("Current"));
        Assert.True(Enabled("Previous"));
        Run("send \"" + Nav + "/Next\" OnClick", "wait 3");
        Assert.Equal("3", Shown("Current"));
        Assert.False(Enabled("Next"));
        Run("send \"" + Nav + "/Previous\" OnClick", "wait 3");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);

        // F9 goes on at once, then after each transition (2 s) and a pause (2 s), round to the first slide
        Run("key F9", "frames 2");
        // Two frames after F9, play has already moved from slide 2 to slide 3.
        Assert.Same(slides[2], PresenterController.use.focusedSlide);
        // At 3.8 s the last slide still shows. By 4.2 s, past the 2 s transition and the 2 s
        // pause, play has wrapped round to the first slide.
        Run("wait 3.8");
        Assert.Same(slides[2], PresenterController.use.focusedSlide);
        Run("wait 0.4");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);
        // A second F9 stops play: five seconds on, the first slide still shows, although a running
        // play would have moved on.
        Run("key F9", "wait 5");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);
        NoExceptions();
    }

    /// <summary>Moves the mouse onto an NGUI object and rests it there.</summary>
    void Rest(GameObject go)
    {
        Vector3 p = OnScreen(go.transform.position, UICam);
        // The mouse first goes to 100,100 for a frame, so the move onto the card is a new hover;
        // the rest of 1.5 s gives the tooltip time to show.
        Run("mouse 100 100", "frames 1", "mouse " + F(p.x) + " " + F(p.y), "wait 1.5");
    }

    [Fact]
    public void TheCardShowsItsTransitionAndTooltipAndTheCountDimsWithoutSlides()
    {
        if (Isolated()) return;
        Scene();
        NavigationBar();
        // Builds a tooltip prefab and points the slide prefab's Presenter_SlideTooltip at it. It
        // also adds a Dial sprite and an Icon sprite, which Presenter_TransitionFeedback drives.
        Run("new Prefabs/Tooltip/Label", "add Prefabs/Tooltip/Label UILabel", "add Prefabs/Tooltip UIPanel", "add Prefabs/Tooltip ManageSimpleTooltip",
            "prefab Prefabs/Tooltip Prefabs/Tooltip",
            "add Prefabs/Slide Presenter_SlideTooltip", "set Prefabs/Slide Presenter_SlideTooltip.simpleTooltip #Prefabs/Tooltip",
            "add Prefabs/Slide/Dial UISprite", "new Prefabs/Slide/Icon", "add Prefabs/Slide/Icon UISprite",
            "add Prefabs/Slide Presenter_TransitionFeedback", "set Prefabs/Slide Presenter_TransitionFeedback.myDial #Prefabs/Slide/Dial",
            "set Prefabs/Slide Presenter_TransitionFeedback.icons #Prefabs/Slide/Icon");
        Load();
        Post("ClickOnMakeNewSlide", 1);
        Run("wait 3");
        List<PresenterSlide> slides = SlidesInOrder();
        // Only the second slide gets a title; the first keeps none to show the number fallback.
        slides[1].GetComponent<SlideUI_ManageUI>().title = "Jaw";

        // the transition dial fills while the slide's scene comes in; its icons fade meanwhile
        ClickUI(slides[0].gameObject);
        Run("wait 1");
        // 1 s into the 2 s transition gives a fill of about 0.5; the 0.4 to 0.6 window allows for
        // frame timing.
        float fill = slides[0].transform.Find("Dial").GetComponent<UISprite>().fillAmount;
        Assert.True(fill > 0.4f && fill < 0.6f, "half the 2 s transition, at " + fill);
        // During the transition the card takes no clicks.
        Assert.False(slides[0].GetComponent<Collider>().enabled);
        Assert.Equal(0f, slides[0].transform.Find("Icon").GetComponent<UISprite>().alpha);
        Run("wait 1.5");
        // 2.5 s after the click the transition is over: the dial is empty, the card takes clicks
        // again and its icon shows fully.
        Assert.Equal(0f, slides[0].transform.Find("Dial").GetComponent<UISprite>().fillAmount);
        Assert.True(slides[0].GetComponent<Collider>().enabled);
        Assert.Equal(1f, slides[0].transform.Find("Icon").GetComponent<UISprite>().alpha);

        // resting the mouse on a card shows its title, or its number when it has none
        Rest(slides[0].gameObject);
        Assert.Equal("Slide 1", slides[0].GetComponentInChildren<ManageSimpleTooltip>().GetComponentInChildren<UILabel>().text);
        Rest(slides[1].gameObject);
        Assert.Equal("Jaw", slides[1].GetComponentInChildren<ManageSimpleTooltip>().GetComponentInChildren<UILabel>().text);

        // With every slide cleared, the count reads 0 at half alpha.
        PresenterController.use.ClearSlides(false, false);
        Run("frames 2");
        Assert.Equal("0", Shown("Count"));
        Assert.Equal(0.5f, Get<UILabel>(Nav + "/Count").color.a);
        Run("wait 1");   // the presenter makes a first slide again
        Assert.Equal("1", Shown("Count"));
        Assert.Equal(1f, Get<UILabel>(Nav + "/Count").color.a);
        NoExceptions();
    }
}
