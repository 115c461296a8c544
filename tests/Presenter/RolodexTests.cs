/*
 * Builds a list-item prefab and a SlideListUI_Manage on UI Root/Rolodex, then checks three things.
 * The list shows one item per slide, in slide order, with its title, mode sprite and a highlight
 * on the focused slide. Clicking an item focuses its slide. A scroll turns the list without
 * changing the focused slide. Items are read back sorted by height, so the order compared is the
 * order on screen.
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
    const string Rolodex = "UI Root/Rolodex";

    /// <summary>
    /// Assembles Prefabs/ListItem from a label, a mode sprite, and three hollow and three filled
    /// star sprites, all wired into SlideListUI_ListItem. It is then saved as the prefab the
    /// manager's listItemPrefab field takes.
    /// </summary>
    void RolodexList()
    {
        Run("new Prefabs/ListItem/Label", "add Prefabs/ListItem BoxCollider", "add Prefabs/ListItem UIWidget", "add Prefabs/ListItem UIButton",
            "add Prefabs/ListItem/Label UILabel", "add Prefabs/ListItem/Type UISprite");
        foreach (string star in new[] { "Hollow1", "Hollow2", "Hollow3", "Star1", "Star2", "Star3" }) Run("add Prefabs/ListItem/" + star + " UISprite");
        // The manager's transitionCurve is given as five keys, from -3:-1 through 0:0 to 3:1. The
        // rotation checks below are read against the list as this curve turns it.
        Run("add Prefabs/ListItem SlideListUI_ListItem",
            "set Prefabs/ListItem SlideListUI_ListItem.myLabel #Prefabs/ListItem/Label",
            "set Prefabs/ListItem SlideListUI_ListItem.typeSprite #Prefabs/ListItem/Type",
            "set Prefabs/ListItem SlideListUI_ListItem.hollowStars #Prefabs/ListItem/Hollow1;#Prefabs/ListItem/Hollow2;#Prefabs/ListItem/Hollow3",
            "set Prefabs/ListItem SlideListUI_ListItem.filledStars #Prefabs/ListItem/Star1;#Prefabs/ListItem/Star2;#Prefabs/ListItem/Star3",
            "prefab Prefabs/ListItem Prefabs/ListItem",
            "add \"" + Rolodex + "\" UIWidget",
            "add \"" + Rolodex + "\" SlideListUI_Manage",
            "set \"" + Rolodex + "\" SlideListUI_Manage.listItemPrefab #Prefabs/ListItem",
            "set \"" + Rolodex + "\" SlideListUI_Manage.transitionCurve -3:-1;-1:-0.5;0:0;1:0.5;3:1");
    }

    /// <summary>
    /// Sorting by descending local y makes items[0] the highest item on screen.
    /// </summary>
    static List<SlideListUI_ListItem> Items()
    {
        return Find(Rolodex).GetComponentsInChildren<SlideListUI_ListItem>().OrderByDescending(i => i.transform.localPosition.y).ToList();
    }

    [Fact]
    public void TheListShowsTheSlidesInOrderAndGoesToTheOneClicked()
    {
        if (Isolated()) return;
        Scene();
        RolodexList();
        Load();
        // Load's first slide plus three posted ClickOnMakeNewSlide calls gives four slides.
        for (int i = 1; i < 4; i++) Post("ClickOnMakeNewSlide", i);
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        // The title and mode are set on the cards themselves. The list later shows "Jaw" and the
        // multiple-choice sprite for these two slides.
        slides[1].GetComponent<SlideUI_ManageUI>().title = "Jaw";
        slides[2].GetComponent<SlideUI_ManageUI>().mode = PresenterSlide.Mode.multipleChoice;
        ClickUI(slides[0].gameObject);
        Run("wait 3");

        List<SlideListUI_ListItem> items = Items();
        // Untitled slides read "Slide" with their one-based place, so the first, third and fourth
        // show Slide 1, Slide 3 and Slide 4.
        Assert.Equal(new[] { "Slide 1", "Jaw", "Slide 3", "Slide 4" }, items.Select(i => i.myLabel.text));
        Assert.Equal(slides, items.Select(i => i.mySlide));
        Assert.Equal("PresenterMode_MultipleChoice", items[2].typeSprite.spriteName);
        Assert.Equal("PresenterMode_Snapshot", items[0].typeSprite.spriteName);
        // The highlight is read from the button's default alpha: 0.75 on the focused item, 0 on
        // the others.
        Assert.Equal(0.75f, items[0].GetComponent<UIButton>().defaultColor.a);
        Assert.Equal(0f, items[1].GetComponent<UIButton>().defaultColor.a);
        Assert.Equal(Quaternion.identity, items[0].transform.localRotation);   // the focused one faces the user
        // Item 3 is three places from the focused item and is tilted by more than 30 degrees.
        Assert.True(Quaternion.Angle(Quaternion.identity, items[3].transform.localRotation) > 30f);

        items[2].gameObject.SendMessage("OnClick");   // as NGUI delivers the click
        Run("wait 3");
        Assert.Same(slides[2], PresenterController.use.focusedSlide);
        Assert.Equal(0.75f, items[2].GetComponent<UIButton>().defaultColor.a);
        Assert.True(Quaternion.Angle(Quaternion.identity, items[2].transform.localRotation) < 0.1f);
        Assert.True(Quaternion.Angle(Quaternion.identity, items[0].transform.localRotation) > 30f);

        // the wheel turns the list a slide at a time; it does not change the slide
        items[2].gameObject.SendMessage("OnScroll", -1f);
        Run("wait 1");
        Assert.True(Quaternion.Angle(Quaternion.identity, items[1].transform.localRotation) < 0.1f);
        Assert.Same(slides[2], PresenterController.use.focusedSlide);
        NoExceptions();
    }
}
