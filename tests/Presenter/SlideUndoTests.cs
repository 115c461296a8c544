using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J66 Slide undo: clearing the slides and editing a slide register undo actions that bring the slides back.
public class SlideUndoTests : PresenterScene
{
    [Fact]
    public void ClearingTheOtherSlidesAndUndoBringsThemBack()
    {
        if (Isolated()) return;
        Scene();
        Load();
        Post("ClickOnMakeNewSlide", 1);
        Post("ClickOnMakeNewSlide", 2);
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        for (int i = 0; i < 3; i++) slides[i].GetComponent<SlideUI_ManageUI>().title = "Slide " + (char)('A' + i);
        System.Guid[] guids = slides.Select(s => s.guid).ToArray();
        ClickUI(slides[1].gameObject);
        Run("wait 3");

        // what the general inspector's "Clear Presenter Slides" does
        PresenterController.use.ClearSlides(true, true);
        Run("wait 1");
        Assert.Same(slides[1], Assert.Single(PresenterController.use.slides));

        UndoManager.use.Undo();
        Run("wait 1");
        List<PresenterSlide> back = SlidesInOrder();
        Assert.Equal(guids, back.Select(s => s.guid));
        Assert.Equal(new[] { "Slide A", "Slide B", "Slide C" }, back.Select(s => s.title));
        Assert.Equal(new[] { "Slide A", "Slide B", "Slide C" }, back.Select(s => s.GetComponent<SlideUI_ManageUI>().titleBarLbl.text));

        // the title edits before it undo one by one
        UndoManager.use.Undo();
        Run("frames 1");
        Assert.Equal(string.Empty, SlidesInOrder()[2].title);
        Assert.Equal(string.Empty, SlidesInOrder()[2].GetComponent<SlideUI_ManageUI>().titleBarLbl.text);
        Assert.Equal("Slide B", SlidesInOrder()[1].title);
        NoExceptions();
    }
}
