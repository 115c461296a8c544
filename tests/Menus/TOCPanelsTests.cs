/*
 * Builds the desktop TOC from one panel prefab per entry, a ManageTOCContent holding them all, and
 * a radio button per tab in one group. Through the children of TOC/Content, the tests check that
 * each tab click leaves only its own panel's clone and that a rebuilt TOC opens on the panel shown
 * last. They also check that a store link opens its page and the regions back button slides the
 * regions home.
 */
using UnityEngine;
using Xunit;

// J189 the desktop TOC: its radio buttons swap the content panel; web links; back to regions.
public class TOCPanelsTests : SettingsTest
{
    const string C = "TOC/Content";
    /// <summary>
    /// Six panels, but only the first five get a tab; NeedLogin has a prefab and no button.
    /// </summary>
    static readonly string[] contents = { "Intro", "NewSession", "OpenSession", "Settings", "User", "NeedLogin" };

    /// <summary>The TOC scene: a content prefab per panel (TOCContentAnimations lets it go), the content manager and a
    /// radio button per panel (buttonName+"Toggled" is what the manager observes).</summary>
    void TOC()
    {
        foreach (string c in contents)
        {
            Add("Prefabs/TOC" + c, "UIPanel");
            Add("Prefabs/TOC" + c, "TOCContentAnimations");
            Run("prefab Prefabs/TOC" + c + " TOC" + c);
        }
        Add(C, "ManageTOCContent", "introPrefab=#Prefabs/TOCIntro", "newSessionPrefab=#Prefabs/TOCNewSession",
            "openSessionPrefab=#Prefabs/TOCOpenSession", "settingsPrefab=#Prefabs/TOCSettings", "userPrefab=#Prefabs/TOCUser",
            "needLoginPrefab=#Prefabs/TOCNeedLogin");
        foreach (string c in new[] { "Intro", "NewSession", "OpenSession", "Settings", "User" })
        {
            Add("TOC/Tabs/" + c, "BoxCollider");
            // Only Intro is the default, so a fresh TOC first shows TOCIntro(Clone).
            Add("TOC/Tabs/" + c, "UI_RadioButton", "toggleGroupName=TOCTabs", "buttonName=" + c, "isDefault=" + (c == "Intro"));
        }
    }

    string[] Shown()
    {
        var names = new System.Collections.Generic.List<string>();
        // Iterating a Transform yields its direct children in sibling order.
        foreach (Transform child in Find(C).transform) names.Add(child.name);
        return names.ToArray();
    }

    [Fact]
    public void TheTabsSwapTheContentAndTheLastOneComesBackWithTheScene()
    {
        if (Isolated()) return;
        Started();
        TOC();
        Run("wait 1");
        Assert.Equal(new[] { "TOCIntro(Clone)" }, Shown());

        Run("send TOC/Tabs/Settings OnClick", "frames 2");
        Assert.Equal(new[] { "TOCSettings(Clone)" }, Shown());
        Run("send TOC/Tabs/OpenSession OnClick", "frames 2");
        Assert.Equal(new[] { "TOCOpenSession(Clone)" }, Shown());
        // Clicking the tab already shown still leaves exactly one clone.
        Run("send TOC/Tabs/OpenSession OnClick", "frames 2");
        Assert.Equal(new[] { "TOCOpenSession(Clone)" }, Shown());

        // the scene reloaded (the TOC built again): it opens on the content shown last
        Run("set TOC GameObject.active false");
        // Object.Destroy acts only at the end of the frame, so a frame passes before the TOC is
        // built again at the same path.
        Object.Destroy(Find("TOC"));
        Run("frames 1");
        TOC();
        Run("wait 1");
        Assert.Equal(new[] { "TOCOpenSession(Clone)" }, Shown());
    }

    [Fact]
    public void AWebLinkOpensItsPageAndBackSlidesTheRegionsHome()
    {
        if (Isolated()) return;
        Started();
        Add("TOC/Links/Store", "BoxCollider");
        Add("TOC/Links/Store", "ShowWebpageOnClick", "URL=http://www.anatomy-viewer.example/store");
        Add("TOC/Regions/Systems/Back", "BoxCollider");
        Add("TOC/Regions/Systems/Back", "NewSession_BackToRegions");
        // The regions start 600 units left; Back slides them to the origin within a second.
        Run("set TOC/Regions Transform.localPosition -600,0,0", "frames 1");

        Run("send TOC/Links/Store OnClick");
        Assert.Contains("OpenURL: http://www.anatomy-viewer.example/store", log);

        Run("send TOC/Regions/Systems/Back OnClick", "wait 1");
        Assert.Equal(Vector3.zero, Find("TOC/Regions").transform.localPosition);
    }
}
