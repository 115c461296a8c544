using System.Linq;
using UnityEngine;
using Xunit;

// J10 the TOC start picks the scenes and loads the TOC, whose platforms offer the desktop and whose Launch loads the CA
// scene; J189 its tabs swap the content panel, web links; J186 the release title; J211 its new session's two-step builder.
public class TOCPanelsTests : SettingsTest
{
    const string C = "UI Root/Content";

    string[] Shown()
    {
        var names = new System.Collections.Generic.List<string>();
        foreach (Transform child in Find(C).transform) names.Add(child.name);
        return names.ToArray();
    }

    [Fact]
    public void TheTOCOffersTheDesktopSwapsItsContentAndLaunchesTheCAScene()
    {
        if (Isolated()) return;
        host.StartLevel("TOC");
        Run("wait 1");
        Assert.Contains("Level loaded: TOC_Desktop", log);
        Assert.Equal("Version 4.1.1492", Get<UILabel>("UI Root/Title/Version").text);
        Assert.Equal("", Get<UILabel>("UI Root/Title/Release").text);

        // no stereo graphics here: only the desktop is offered
        Assert.False(Find("UI Root/Platforms/VR").activeSelf);
        Assert.False(Find("UI Root/Platforms/zSpace").activeSelf);
        Assert.Equal(65, Get<UIWidget>("UI Root/Platforms").height);
        Assert.True(Get<UI_RadioButton>("UI Root/Platforms/Desktop").isToggled);
        Assert.Equal("CA_Desktop", PlayerPrefs.GetString("CA_LastCAScene"));

        Assert.Equal(new[] { "TOCIntro(Clone)" }, Shown());
        Press("UI Root/Content/TOCIntro(Clone)/Store");
        Assert.Contains("OpenURL: http://www.anatomy-viewer.example/store", log);
        Press("UI Root/Tabs/Settings", "frames 2");
        Assert.Equal(new[] { "TOCSettings(Clone)" }, Shown());
        Press("UI Root/Tabs/OpenSession", "frames 2");
        Assert.Equal(new[] { "TOCOpenSession(Clone)" }, Shown());
        Press("UI Root/Tabs/OpenSession", "frames 2");
        Assert.Equal(new[] { "TOCOpenSession(Clone)" }, Shown());

        Click("UI Root/Launch");
        Assert.Contains("Level loaded: CA_Desktop", log);
        Assert.Equal("CA_Desktop", Application.loadedLevelName);

        // the CA scene loaded by itself holds its menus: a lesson opened with the tool bar's Open, the editor through the
        // mode switch, a bone clicked and selected, and Save As in the focus menu
        Run("wait 2");
        Bone("Bone1", -1f);
        OpenLesson("Skull\tBone1");
        Click("UI Root/ModeSwitch");
        Run("wait 2");
        Click("AnatomyRoot/Skull/Bone1");
        Assert.Equal(new[] { Find("AnatomyRoot/Skull/Bone1") }, ObvoRa.CASelection.use.selection);
        Click("UI Root/Toolbar/SaveAs");
        Run("wait 1");
        Assert.True(Find("UI Root/FocusMenu/SaveAs(Clone)").activeInHierarchy);
        Assert.DoesNotContain("error:", log);
    }

    bool On(string path) { return Get<UIButton>(path).isEnabled; }

    bool Toggled(string path) { return Get<UI_ToggleEvent>(path).isToggled; }

    bool Shows(string path) { return Find(path).activeSelf; }

    [Fact]
    public void TheNewSessionTabPicksRegionsThenTheSystemsTheyHold()
    {
        if (Isolated()) return;
        const string P = C + "/TOCNewSession(Clone)/Pages", R = P + "/Regions/", S = P + "/Systems/";
        host.StartLevel("TOC");
        Run("wait 1");
        Press("UI Root/Tabs/NewSession", "frames 2");
        Assert.True(Shows(R + "Crumbs1") && Shows(R + "Next") && Shows(R + "Back1"));
        Assert.False(Shows(R + "Crumbs2") || Shows(R + "Go") || Shows(P + "/Systems"));
        Assert.False(On(R + "Next") || On(R + "StartOver"));

        Press(R + "Head");
        Assert.True(Toggled(R + "Head") && On(R + "Next") && On(R + "StartOver"));
        Press(R + "StartOver");
        Assert.False(Toggled(R + "Head") || On(R + "Next"));
        Press(R + "SelectAll");
        Assert.True(Toggled(R + "Head") && Toggled(R + "RightLeg") && On(R + "Next"));
        Press(R + "StartOver");
        Press(R + "Head");

        // the systems page, second in the trail, offers the systems the head holds
        Press(R + "Next", "wait 1");
        Assert.Equal(-1000f, Find(P).transform.localPosition.x);
        Assert.True(Shows(S + "Crumbs2") && Shows(S + "Go") && Shows(S + "Back2"));
        Assert.False(Shows(S + "Crumbs1") || Shows(S + "Next") || Shows(S + "Back1"));
        Assert.False(On(S + "Urinary") || On(S + "Go"));
        Press(S + "Respiratory");
        Assert.True(Toggled(S + "Respiratory") && On(S + "Go"));
        Press(S + "SelectAll");
        Assert.True(Toggled(S + "Skeletal") && Toggled(S + "Skin"));
        Press(S + "StartOver");
        Assert.False(Toggled(S + "Respiratory") || Toggled(S + "Skeletal") || On(S + "Go"));
        Press(S + "Respiratory");

        // back on the regions page: the abdomen instead of the head turns the respiratory system off
        Press(S + "Back2", "wait 1");
        Assert.Equal(0f, Find(P).transform.localPosition.x);
        Assert.True(Toggled(R + "Head"));
        Press(R + "Head");
        Press(R + "Abdomen");
        Press(R + "Next", "wait 1");
        Assert.True(On(S + "Urinary"));
        Assert.False(On(S + "Respiratory") || Toggled(S + "Respiratory") || On(S + "Go"));
        NoExceptions();
    }
}
