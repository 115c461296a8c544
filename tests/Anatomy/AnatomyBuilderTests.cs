/*
 * Tests the anatomy builder, which narrows a body model to the objects that lie in both a picked
 * region and a picked system. Content writes region and system ID lists as resources and builds a
 * seven-object body. The one-page picker tests toggle region and system buttons and check which
 * buttons are enabled. The two-step tests build a focus menu whose pages hand over from regions to
 * systems or the reverse. Go shows the intersection, and a missing system list is logged while the
 * rest of the selection still works.
 */
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

// J210 one-page picker, J211 two-step flow, J212 objects and Go.
public class AnatomyBuilderTests : AnatomyTest
{
    /// <summary>The region and system ID lists (content) and the model they name.</summary>
    void Content()
    {
        // Head holds skull, mandible and brain, and Thorax holds rib, heart and lung. Femur is in
        // the skeleton list but in no region, so no region pick brings it in. No list is written
        // for the urinary or muscular systems.
        WriteResource("Regions/maleHead.xml", Ids("skull", "mandible", "brain"));
        WriteResource("Regions/maleThorax.xml", Ids("rib", "heart", "lung"));
        WriteResource("Systems/maleSkeleton.xml", Ids("skull", "rib", "femur"));
        WriteResource("Systems/maleLigaments.xml", Ids("mandible"));
        WriteResource("Systems/maleNervous.xml", Ids("brain"));
        WriteResource("Systems/maleRespiratory.xml", Ids("lung"));
        Scene();
        Body("skull", "mandible", "brain", "rib", "heart", "lung", "femur");
    }

    /// <summary>
    /// Enabled reads the UIButton on the given path.
    /// </summary>
    bool Enabled(string path) { return Get<UIButton>(path).isEnabled; }

    [Fact]
    public void OnePagePickerEnablesGoWithARegionAndASystemAndGoShowsTheirIntersection()
    {
        if (Isolated()) return;
        Content();
        OnePagePicker();
        Assert.False(Enabled("Builder/Go"));

        Run("send Builder/Head OnClick", "frames 1");
        Assert.False(Enabled("Builder/Go"));
        Assert.False(Enabled("Builder/Urinary"));
        Assert.True(Enabled("Builder/Respiratory"));

        Run("send Builder/Skeletal OnClick", "frames 1");
        Assert.True(Enabled("Builder/Go"));

        // Go shows what Head shares with the skeleton and ligament lists: skull and mandible.
        // Brain stays hidden because nervous is not picked, rib because Thorax is not picked, and
        // femur because it is in no region.
        Run("send Builder/Go OnClick", "frames 3");
        Assert.True(Shown("skull"));
        Assert.True(Shown("mandible"));   // ligaments come with the skeletal system
        Assert.False(Shown("brain"));
        Assert.False(Shown("rib"));
        Assert.False(Shown("femur"));
        // Go also switches the viewer into editor mode.
        Assert.Equal(ViewerEditorController.Mode.Editor, ViewerEditorController.use.mode);
        NoExceptions();
    }

    [Fact]
    public void ASystemPickedFirstSelectsItsRegionsAndClearTurnsEverythingOff()
    {
        if (Isolated()) return;
        Content();
        OnePagePicker();

        // Picking Urinary before any region toggles on the regions it belongs to, Abdomen and
        // Pelvis, and Go is enabled at once.
        Run("send Builder/Urinary OnClick", "frames 1");
        Assert.True(Get<UI_ToggleEvent>("Builder/Abdomen").isToggled);
        Assert.True(Get<UI_ToggleEvent>("Builder/Pelvis").isToggled);
        Assert.False(Get<UI_ToggleEvent>("Builder/Head").isToggled);
        Assert.True(Enabled("Builder/Go"));

        // a region that lacks a picked system turns that system off
        Run("send Builder/Abdomen OnClick", "send Builder/Pelvis OnClick", "send Builder/Head OnClick", "frames 1");
        Assert.False(Get<UI_ToggleEvent>("Builder/Urinary").isToggled);
        Assert.False(Enabled("Builder/Urinary"));
        Assert.False(Enabled("Builder/Go"));

        // Clear untoggles the regions and makes Urinary pickable again. With nothing picked, Go
        // stays off.
        Run("send Builder/Clear OnClick", "frames 1");
        Assert.False(Get<UI_ToggleEvent>("Builder/Head").isToggled);
        Assert.True(Enabled("Builder/Urinary"));
        Assert.False(Enabled("Builder/Go"));
        NoExceptions();
    }

    /// <summary>A page prefab of the two-step builder, opened in the focus menu by GoToNewPanel buttons.</summary>
    void Page(string name, string controller, string notification, string[] toggles, string field, string component)
    {
        // Page builds a page prefab: an AnatomyBuilderObjectController, one toggle per name
        // posting the given notification, two breadcrumb objects and six buttons. It then adds the
        // page's GUI controller and wires its fields.
        string p = "Prefabs/" + name;
        Run("new " + p, "add " + p + " AnatomyBuilderObjectController");
        foreach (string t in toggles) Toggle(p + "/" + t, notification);
        Run("new " + p + "/Crumbs1", "new " + p + "/Crumbs2");
        foreach (string b in new[] { "Next", "Go", "StartOver", "Back1", "Back2", "SelectAll" }) Button(p + "/" + b, b);
        // Go, StartOver and SelectAll post their own messages. StartOver and SelectAll add the
        // page name, giving for example StartOverRegions and SelectAllSystems.
        Run("set " + p + "/Go PostInputNotification.appendMessageWith AnatomyBuilderGo",
            "set " + p + "/StartOver PostInputNotification.appendMessageWith StartOver" + name,
            "set " + p + "/SelectAll PostInputNotification.appendMessageWith SelectAll" + name,
            "add " + p + " " + controller);
        string c = "set " + p + " " + controller + ".";
        // Each toggle is wired to the controller field named toggle plus field. For example, the
        // regions page sets HeadRegion to the Head toggle's UI_ToggleEvent, and the systems page
        // sets UrinarySystem to the Urinary UIButton.
        foreach (string t in toggles) Run(c + t + field + " #" + p + "/" + t + ":" + component);
        Run(c + "BreadCrumbs1 #" + p + "/Crumbs1", c + "BreadCrumbs2 #" + p + "/Crumbs2", c + "NextButton #" + p + "/Next:UIButton",
            c + "GoButton #" + p + "/Go:UIButton", c + "StartOverButton #" + p + "/StartOver:UIButton");
        // The two controllers name their back-button fields differently, and only the regions
        // controller has a SelectAll field.
        if (name == "Regions")
            Run(c + "BackButton1 #" + p + "/Back1:UIButton", c + "BackButton2 #" + p + "/Back2:UIButton", c + "SelectAllButton #" + p + "/SelectAll:UIButton");
        else
            Run(c + "Back1 #" + p + "/Back1:UIButton", c + "Back2 #" + p + "/Back2:UIButton");
    }

    /// <summary>The focus menu with the builder's start page; its two buttons open the regions or the systems page.</summary>
    void TwoStepBuilder()
    {
        Page("Regions", "AnatomyBuilderRegionsGUIController", "ClickAnatomyBuilderRegion", regions, "Region", "UI_ToggleEvent");
        Page("Systems", "AnatomyBuilderSystemsGUIController", "ClickAnatomyBuilderSystem", systems, "System", "UIButton");
        // Each page's Next opens the other page, so either page can be the second step.
        Run("add Prefabs/Regions/Next FocusPanelLogic.GoToNewPanel", "set Prefabs/Regions/Next GoToNewPanel.goToPanel #Prefabs/Systems",
            "add Prefabs/Systems/Next FocusPanelLogic.GoToNewPanel", "set Prefabs/Systems/Next GoToNewPanel.goToPanel #Prefabs/Regions");
        foreach (string first in new[] { "Regions", "Systems" })
        {
            string b = "Prefabs/Start/With" + first;
            // Each start button opens its page and posts AB_StartWithRegions or
            // AB_StartWithSystems; the tests then expect that page to act as the first step.
            Run("new " + b, "add " + b + " BoxCollider", "add " + b + " FocusPanelLogic.GoToNewPanel",
                "set " + b + " GoToNewPanel.goToPanel #Prefabs/" + first, "add " + b + " PostInputNotification",
                "set " + b + " PostInputNotification.appendMessageWith AB_StartWith" + first);
        }
        // The pages become prefabs and Menu with a FocusMenuManager serves as the focus menu. The
        // dock's Builder button then opens the start page there, leaving Menu/Start(Clone) for the
        // tests.
        Run("prefab Prefabs/Regions AB/Regions", "prefab Prefabs/Systems AB/Systems", "prefab Prefabs/Start AB/Start",
            "new Menu", "add Menu UIPanel", "add Menu FocusPanelLogic.FocusMenuManager",
            "new Dock/Builder", "add Dock/Builder BoxCollider", "add Dock/Builder FocusPanelLogic.GoToNewPanel",
            "set Dock/Builder GoToNewPanel.goToPanel #Prefabs/Start", "frames 1", "send Dock/Builder OnClick", "frames 1");
    }

    [Fact]
    public void TwoStepRegionsThenSystemsLeadsToGo()
    {
        if (Isolated()) return;
        Content();
        TwoStepBuilder();

        Run("send Menu/Start(Clone)/WithRegions OnClick", "frames 2");
        // As the first step, the regions page shows Next and the first breadcrumb and hides Go.
        // Next stays off until a region is picked.
        string r = "Menu/Regions(Clone)/";
        Assert.True(Find(r + "Next").activeSelf);
        Assert.False(Find(r + "Go").activeSelf);
        Assert.True(Find(r + "Crumbs1").activeSelf);
        Assert.False(Enabled(r + "Next"));

        Run("send " + r + "Thorax OnClick", "frames 1");
        Assert.True(Enabled(r + "Next"));

        Run("send " + r + "Next OnClick", "frames 2");
        // As the second step, the systems page swaps Next for Go and shows the second breadcrumb.
        // Urinary is disabled for the Thorax pick, and Go waits for a system.
        string s = "Menu/Systems(Clone)/";
        Assert.True(Find(s + "Go").activeSelf);
        Assert.False(Find(s + "Next").activeSelf);
        Assert.True(Find(s + "Crumbs2").activeSelf);
        Assert.False(Enabled(s + "Urinary"));
        Assert.False(Enabled(s + "Go"));

        Run("send " + s + "Respiratory OnClick", "frames 1");
        Assert.True(Enabled(s + "Go"));
        Run("send " + s + "Go OnClick", "frames 3");
        // Thorax with Respiratory leaves only lung: heart is in no written system list, and skull
        // lies outside Thorax.
        Assert.True(Shown("lung"));
        Assert.False(Shown("heart"));
        Assert.False(Shown("skull"));
        NoExceptions();
    }

    [Fact]
    public void SystemsFirstLimitsTheRegionsAndSelectAllAndStartOverSetThemAll()
    {
        if (Isolated()) return;
        Content();
        TwoStepBuilder();

        Run("send Menu/Start(Clone)/WithSystems OnClick", "frames 2");
        string s = "Menu/Systems(Clone)/";
        Assert.True(Find(s + "Next").activeSelf);
        Assert.False(Find(s + "Go").activeSelf);
        Assert.True(Find(s + "Crumbs1").activeSelf);
        Run("send " + s + "Urinary OnClick", "frames 1");
        Assert.True(Enabled(s + "Next"));

        Run("send " + s + "Next OnClick", "frames 2");
        string r = "Menu/Regions(Clone)/";
        Assert.True(Find(r + "Go").activeSelf);
        Assert.True(Find(r + "Crumbs2").activeSelf);
        // Reached second, the regions page enables the regions the Urinary pick allows: Pelvis is
        // enabled and Head is not.
        Assert.False(Enabled(r + "Head"));
        Assert.True(Enabled(r + "Pelvis"));
        Assert.False(Enabled(r + "Go"));

        // SelectAll toggles every region listed in regions, including Head, which the static
        // getter then reports as picked.
        Run("send " + r + "SelectAll OnClick", "frames 1");
        Assert.True(regions.All(x => Get<UI_ToggleEvent>(r + x).isToggled));
        Assert.True(Enabled(r + "Go"));
        Assert.True(AnatomyBuilderGUIController.GetHeadRegionEnabled());

        // StartOver untoggles all regions and disables Go. The static getters then report Head off
        // and Urinary still on.
        Run("send " + r + "StartOver OnClick", "frames 1");
        Assert.False(regions.Any(x => Get<UI_ToggleEvent>(r + x).isToggled));
        Assert.False(Enabled(r + "Go"));
        Assert.False(AnatomyBuilderGUIController.GetHeadRegionEnabled());
        Assert.True(AnatomyBuilderGUIController.GetUrinarySystemEnabled());
        NoExceptions();
    }

    [Fact]
    public void SeveralRegionsAndSystemsSelectTheirCommonObjectsOnceAndMissingListsAreReported()
    {
        if (Isolated()) return;
        Content();
        // The warning panel is built with a 0-to-1 alpha tween; its alpha is checked after the
        // picks.
        Run("new Warning", "add Warning UIPanel", "add Warning TweenAlpha", "set Warning TweenAlpha.from 0", "set Warning TweenAlpha.to 1",
            "add Warning AnatomyBuilderWarning", "set Warning AnatomyBuilderWarning.WarningPanel #Warning:UIPanel");
        OnePagePicker();
        // No maleMuscles.xml was written, and building the picker logs this error for it.
        Assert.Contains("[Error] maleMuscles.xml wasn't found in the Resources", log);

        Run("send Builder/Head OnClick", "send Builder/Thorax OnClick", "send Builder/Skeletal OnClick", "send Builder/Respiratory OnClick",
            "send Builder/Muscular OnClick", "frames 40");
        // Head and Thorax crossed with the skeleton, ligament and respiratory lists (plus the
        // missing muscular one) give skull, mandible, rib and lung, each once with a Body and tab
        // prefix. Brain and heart drop out because their systems are not picked.
        Assert.Equal(new[] { "Body\tskull", "Body\tmandible", "Body\trib", "Body\tlung" }, AnatomyBuilderObjectController.currentlySelectedIDs);
        // Forty frames later the warning panel is still transparent.
        Assert.Equal(0f, Get<UIPanel>("Warning").alpha);

        Run("send Builder/Go OnClick", "frames 3");
        // Go shows exactly the four selected objects and none of the other three.
        Assert.True(Shown("lung") && Shown("rib") && Shown("skull") && Shown("mandible"));
        Assert.False(Shown("heart") || Shown("brain") || Shown("femur"));
        NoExceptions();
    }
}
