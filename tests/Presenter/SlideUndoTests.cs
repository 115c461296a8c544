using System.Collections.Generic;
using System.Linq;
using BrideDor;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J66 Slide undo: clearing the slides and editing a slide register undo actions that the tool bar's Undo runs.
public class SlideUndoTests : PresenterScene
{
    [Fact]
    public void ClearingTheOtherSlidesAndUndoBringsThemBackAndThenTheTitleBefore()
    {
        if (Isolated()) return;
        List<PresenterSlide> slides = ThreeSlides();
        System.Guid[] guids = slides.Select(s => s.guid).ToArray();
        Tap(slides[1]);
        Run("wait 3");
        Details(slides[1]);
        Type(Part(slides[1], "Details/Text/TitleInput"), "Jaw");

        // the general inspector's Clear Presenter Slides (a click on the background shows it) keeps the focused slide
        Run("mouse 50 50 0", "wait 2");
        Tap(Find("UI Root/Inspector/Content").GetComponentsInChildren<ActionButton>().Single(b => b.name == "ClearSlides").gameObject);
        Run("wait 1");
        Assert.Same(slides[1], Assert.Single(PresenterController.use.slides));

        Undo();
        Run("wait 1");
        List<PresenterSlide> back = SlidesInOrder();
        Assert.Equal(guids, back.Select(s => s.guid));
        Assert.Equal(new[] { "", "Jaw", "" }, back.Select(s => s.title));
        Assert.Equal("Jaw", back[1].GetComponent<SlideUI_ManageUI>().titleBarLbl.text);

        // the title edit before it undoes next
        Undo();
        Assert.Equal(string.Empty, SlidesInOrder()[1].title);
        Assert.Equal(string.Empty, SlidesInOrder()[1].GetComponent<SlideUI_ManageUI>().titleBarLbl.text);
        NoExceptions();
    }
}
