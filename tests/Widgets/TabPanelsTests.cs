/*
 * Builds pairs of panels and tabs in the "Save" group, then clicks tabs to check the switching.
 * Clicking a tab should leave only its panel active, at full alpha, with that tab white and the
 * others clear. Once the group is removed, or for a group that was never added, SetPanelActive
 * must change nothing. The group has to be added before the tabs exist.
 */
using UnityEngine;
using Xunit;

public class TabPanelsTests : PlayerTest
{
    /// <summary>
    /// Panel and tab are linked only by the shared group "Save" and the matching name. The caller
    /// runs the frames.
    /// </summary>
    void Tab(string name)
    {
        Run("new Save/" + name + "Panel",
            "add Save/" + name + "Panel UIPanel",
            "add Save/" + name + "Panel MultiPanel_Panel",
            "set Save/" + name + "Panel MultiPanel_Panel.myPanelGroup Save",
            "set Save/" + name + "Panel MultiPanel_Panel.myPanelName " + name,
            "new Save/" + name + "Tab",
            "add Save/" + name + "Tab BoxCollider",
            "add Save/" + name + "Tab UISprite",
            "add Save/" + name + "Tab UIButton",
            "add Save/" + name + "Tab MultiPanel_TriggerPanel",
            "set Save/" + name + "Tab MultiPanel_TriggerPanel.panelGroupName Save",
            "set Save/" + name + "Tab MultiPanel_TriggerPanel.triggerPanelName " + name);
    }

    [Fact]
    public void ClickingATabShowsItsPanelAloneAndMarksTheTab()
    {
        if (Isolated()) return;
        // "Local" is the group's starting panel, so it is expected visible, and Web hidden with a
        // clear tab, once frames have run.
        MultiPanel_Panel.AddGroup("Save", "Local");   // as the save dialog opens its group
        Tab("Local");
        Tab("Web");
        // Fifteen frames pass before checking, as after the click, where the Web panel's alpha
        // must already be 1.
        Run("frames 15");
        Assert.True(Find("Save/LocalPanel").activeSelf);
        Assert.False(Find("Save/WebPanel").activeSelf);
        Assert.Equal(Color.clear, Get<UISprite>("Save/WebTab").color);

        Run("send Save/WebTab OnClick", "frames 15");

        Assert.Equal("Web", MultiPanel_Panel.CurrentPanel("Save"));
        Assert.True(Find("Save/WebPanel").activeSelf);
        Assert.Equal(1f, Get<UIPanel>("Save/WebPanel").alpha);
        Assert.False(Find("Save/LocalPanel").activeSelf);
        Assert.Equal(Color.white, Get<UISprite>("Save/WebTab").color);
        Assert.Equal(Color.clear, Get<UISprite>("Save/LocalTab").color);

        // a group nobody opened has no panel to switch to; a closed group switches nothing
        MultiPanel_Panel.SetPanelActive("Other", "Local");
        MultiPanel_Panel.RemoveGroup("Save");
        MultiPanel_Panel.SetPanelActive("Save", "Local");
        Assert.True(Find("Save/WebPanel").activeSelf);
        Assert.False(Find("Save/LocalPanel").activeSelf);
    }
}
