/*
 * Tests the slide list. Its items match the slides in order and show each title, mode sprite and
 * focus highlight. Clicking an item focuses that slide and turns it to face the user. The mouse
 * wheel turns the list without changing the focused slide.
 */
using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J69 Slide list rolodex: a tilted list of the slides (title, stars, mode) that goes to the slide clicked.
public class RolodexTests : PresenterScene
{
    const string Rolodex = "UI Root/SlideList";

    static List<SlideListUI_ListItem> Items()
    {
        // Sorted top to bottom by local y, so the list index matches the slide order.
        return Find(Rolodex).GetComponentsInChildren<SlideListUI_ListItem>().OrderByDescending(i => i.transform.localPosition.y).ToList();
    }

    [Fact]
    public void TheListShowsTheSlidesInOrderAndGoesToTheOneClicked()
    {
        if (Isolated()) return;
        Scene();
        Load();
        // Three adds plus the first slide made by Load give four slides.
        for (int i = 1; i < 4; i++) AddSlide();
        List<PresenterSlide> slides = SlidesInOrder();
        slides[1].GetComponent<SlideUI_ManageUI>().title = "Jaw";
        slides[2].GetComponent<SlideUI_ManageUI>().mode = PresenterSlide.Mode.multipleChoice;
        Tap(slides[0]);
        Run("wait 3");

        List<SlideListUI_ListItem> items = Items();
        // An untitled slide is listed as "Slide n" by its position.
        Assert.Equal(new[] { "Slide 1", "Jaw", "Slide 3", "Slide 4" }, items.Select(i => i.myLabel.text));
        Assert.Equal(slides, items.Select(i => i.mySlide));
        Assert.Equal("PresenterMode_MultipleChoice", items[2].typeSprite.spriteName);
        Assert.Equal("PresenterMode_Snapshot", items[0].typeSprite.spriteName);
        // Only the focused item has a visible background (alpha 0.75); the others have alpha 0.
        Assert.Equal(0.75f, items[0].GetComponent<UIButton>().defaultColor.a);
        Assert.Equal(0f, items[1].GetComponent<UIButton>().defaultColor.a);
        Assert.Equal(Quaternion.identity, items[0].transform.localRotation);   // the focused one faces the user
        // Items away from the focused one are tilted by more than 30 degrees.
        Assert.True(Quaternion.Angle(Quaternion.identity, items[3].transform.localRotation) > 30f);

        Tap(items[2].gameObject);
        Run("wait 3");
        Assert.Same(slides[2], PresenterController.use.focusedSlide);
        Assert.Equal(0.75f, items[2].GetComponent<UIButton>().defaultColor.a);
        Assert.True(Quaternion.Angle(Quaternion.identity, items[2].transform.localRotation) < 0.1f);
        Assert.True(Quaternion.Angle(Quaternion.identity, items[0].transform.localRotation) > 30f);

        // the wheel turns the list a slide at a time; it does not change the slide
        Wheel(Place(items[2].gameObject), -0.1f);
        Run("wait 1");
        Assert.True(Quaternion.Angle(Quaternion.identity, items[1].transform.localRotation) < 0.1f);
        Assert.Same(slides[2], PresenterController.use.focusedSlide);
        NoExceptions();
    }
}
