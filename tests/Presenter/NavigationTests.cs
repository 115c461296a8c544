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

    string Shown(string label) { return Get<UILabel>(Nav + "/" + label).text; }

    bool Enabled(string button) { return Get<UIButton>(Nav + "/" + button).isEnabled; }

    [Fact]
    public void NextAndPreviousStepThroughTheSlidesAndF9PlaysThemByItself()
    {
        if (Isolated()) return;
        List<PresenterSlide> slides = ThreeSlides();
        Tap(slides[0]);
        Run("wait 3");
        Assert.Equal("3", Shown("Count"));
        Assert.Equal("1", Shown("Current"));
        Assert.False(Enabled("Previous"));
        Assert.True(Enabled("Next"));

        Tap(Nav + "/Next");
        Run("wait 3");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Assert.Equal("2", Shown("Current"));
        Assert.True(Enabled("Previous"));
        Tap(Nav + "/Next");
        Run("wait 3");
        Assert.Equal("3", Shown("Current"));
        Assert.False(Enabled("Next"));
        Tap(Nav + "/Previous");
        Run("wait 3");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);

        // F9 goes on at once, then after each transition (2 s) and a pause (2 s), round to the first slide
        Run("key F9", "frames 2");
        Assert.Same(slides[2], PresenterController.use.focusedSlide);
        Run("wait 3.8");
        Assert.Same(slides[2], PresenterController.use.focusedSlide);
        Run("wait 0.4");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);
        Run("key F9", "wait 5");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);
        NoExceptions();
    }

    /// <summary>Moves the mouse onto a slide card and rests it there.</summary>
    void Rest(PresenterSlide slide)
    {
        Vector3 p = Place(slide.gameObject);
        Run("mouse 100 100", "frames 1", "mouse " + F(p.x) + " " + F(p.y), "wait 1.5");
    }

    [Fact]
    public void TheCardShowsItsTransitionAndTooltipAndTheCountDimsWithoutSlides()
    {
        if (Isolated()) return;
        Scene();
        Load();
        AddSlide();
        Run("wait 3");
        List<PresenterSlide> slides = SlidesInOrder();
        slides[1].GetComponent<SlideUI_ManageUI>().title = "Jaw";

        // the transition dial fills while the slide's scene comes in; its icons fade meanwhile
        Tap(slides[0]);
        Run("wait 1");
        float fill = slides[0].transform.Find("Dial").GetComponent<UISprite>().fillAmount;
        Assert.True(fill > 0.4f && fill < 0.6f, "half the 2 s transition, at " + fill);
        Assert.False(slides[0].GetComponent<Collider>().enabled);
        Assert.Equal(0f, Part(slides[0], "Icon").GetComponent<UIWidget>().alpha);
        Run("wait 1.5");
        Assert.Equal(0f, slides[0].transform.Find("Dial").GetComponent<UISprite>().fillAmount);
        Assert.True(slides[0].GetComponent<Collider>().enabled);
        Assert.Equal(1f, Part(slides[0], "Icon").GetComponent<UIWidget>().alpha);

        // resting the mouse on a card shows its title, or its number when it has none
        Rest(slides[0]);
        Assert.Equal("Slide 1", slides[0].GetComponentInChildren<ManageSimpleTooltip>().GetComponentInChildren<UILabel>().text);
        Rest(slides[1]);
        Assert.Equal("Jaw", slides[1].GetComponentInChildren<ManageSimpleTooltip>().GetComponentInChildren<UILabel>().text);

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
