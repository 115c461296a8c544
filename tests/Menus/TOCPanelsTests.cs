using System.Linq;
using UnityEngine;
using Xunit;

// J10 the TOC start picks the scenes and loads the TOC, whose platforms offer the desktop and whose Launch loads the CA
// scene; J189 its tabs swap the content panel, web links; J186 the release title.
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
}
