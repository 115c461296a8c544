using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

// J10 the TOC start picks the scenes and loads the TOC, whose platforms offer the desktop and whose Launch loads the CA
// scene; J189 its tabs swap the content panel, web links; J186 the release title; J223 the content catalogue.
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

        Press("UI Root/Launch");
        Assert.Contains("Level loaded: CA_Desktop", log);
        Assert.Equal("CA_Desktop", Application.loadedLevelName);
    }

    static string Item(string name, string title, string category, string tags, bool isPublic = true)
    {
        return "<CSData_ManifestItem><dataName>" + name + "</dataName><majorVersion>1</majorVersion><minorVersion>0</minorVersion>"
            + "<isPublic>" + (isPublic ? "true" : "false") + "</isPublic><title>" + title + "</title><disc>About " + title + "</disc>"
            + "<catagory>" + category + "</catagory><modelName>" + name + "</modelName><tagList>" + tags + "</tagList></CSData_ManifestItem>";
    }

    [Fact]
    public void TheCatalogueListsPublicItemsBySearchAndCategory()
    {
        if (Isolated()) return;
        WriteResource("csDataManifest.xml", "<ArrayOfCSData_ManifestItem>" + Item("heart", "Human Heart", "Human Anatomy", "cardio organ")
            + Item("frog", "Frog", "Zoology", "amphibian") + Item("draft", "Draft", "Zoology", "amphibian", false) + "</ArrayOfCSData_ManifestItem>");
        WriteResource("csModelManifest.xml", "<models></models>");
        host.StartLevel("TOC_Desktop");
        Run("wait 1");
        Press("UI Root/Tabs/NewSession", "frames 5");
        const string N = C + "/TOCNewSession(Clone)";
        string[] titles() { return Find(N + "/Catalogue/Scroll/Grid").GetComponentsInChildren<CSListItem>().Select(i => i.Title.text).ToArray(); }

        Assert.Equal(new[] { "Frog", "Human Heart" }, titles().OrderBy(t => t));
        Assert.Equal("About Human Heart", Find(N + "/Catalogue/Scroll/Grid").GetComponentsInChildren<CSListItem>().Single(i => i.Title.text == "Human Heart").Description.text);

        Run("set \"" + N + "/Catalogue/Search\" UIInput.value cardio", "send \"" + N + "/Catalogue/Search\" OnSubmit", "frames 5");
        Assert.Equal(new[] { "Human Heart" }, titles());

        Run("set \"" + N + "/Catalogue/Search\" UIInput.value lizard", "send \"" + N + "/Catalogue/Search\" OnSubmit", "frames 5");
        Assert.Empty(titles());
        Assert.True(Find(N + "/Catalogue/NoResults").activeSelf);

        Run("set \"" + N + "/Catalogue/Search\" UIInput.value \"\"", "frames 5");
        Press(N + "/Categories/Zoology", "frames 5");
        Assert.Equal(new[] { "Frog" }, titles());
        Assert.Equal(Color.white, Get<UISprite>(N + "/Categories/Zoology").color);
        Assert.Equal(Color.clear, Get<UISprite>(N + "/Categories/All").color);
        NoExceptions();
    }
}
