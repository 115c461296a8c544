/*
 * Tests the general panel that a click on the background shows in editor mode. Its action buttons
 * enable or disable according to what the scene holds, and each tag gets a group button that
 * selects the tag's objects.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BrideDor;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J226 general inspector.
public class GeneralInspectorTests : InspectorTest
{
    /// <summary>
    /// Single throws unless exactly one shown action button has that name.
    /// </summary>
    bool Enabled(string action)
    {
        return Content.GetComponentsInChildren<ActionButton>().Single(b => b.name == action).isEnabled;
    }

    /// <summary>A click on the background, where no object is.</summary>
    void ClickBackground() { Run("mouse 50 50 0", "wait 2"); }

    [Fact]
    public void GlobalActionsFollowTheSceneAndAGroupButtonSelectsItsObjects()
    {
        if (Isolated()) return;
        Editor();
        var organs = new TagData { tagName = "Organs", color = Color.green };
        organs.objectIDsWithThisTag.AddRange(new[] { "Body\theart", "Body\tlung" });
        // The tag's IDs use the Body model name and a tab, matching the two objects that Editor
        // creates.
        Post("SetTagsFromListNotification", new List<TagData> { organs });
        Pick(Model + "heart");
        // A red fill on the heart is what makes Unfill start out enabled.
        Press("Fill Red");
        ClickBackground();

        Assert.Equal(InspectorController.ShownPanel.general, InspectorController.use.shownPanel);
        Assert.Equal(new[] { "ToggleWidget", "ActionsWidget", "GroupsWidget" }, Shown());
        Assert.True(Enabled("Unfill"));
        Assert.False(Enabled("Opaque"));
        Assert.False(Enabled("ClearMarks"));
        Assert.False(Enabled("BreakLinks"));
        SimpleButtons group = Content.GetComponentsInChildren<SimpleButtons>().Single();
        Assert.Equal("Organs", group.text);
        // The group button takes the tag's colour, here green, at an alpha of 0.75.
        Assert.Equal(0.75f, group.GetComponent<UIButton>().defaultColor.a);
        Assert.Equal(Color.green.g, group.GetComponent<UIButton>().defaultColor.g);

        // Unfill sets the heart's colour back to white, and because no fill remains, Unfill
        // disables itself.
        Press("Unfill");
        Assert.Equal(Color.white, Get<Appearance>(Model + "heart").myData.color);
        Assert.False(Enabled("Unfill"));

        // Pressing a group selects every tagged object and moves the bar to the anatomy panel.
        Press("Organs");
        Assert.Equal(new[] { Find(Model + "heart"), Find(Model + "lung") }, CASelection.use.selection.OrderBy(g => g.name));
        Assert.Equal(InspectorController.ShownPanel.anatomy, InspectorController.use.shownPanel);
        NoExceptions();
    }
}
