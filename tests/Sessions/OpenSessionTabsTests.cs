/*
 * Tests the open-session window's tab strip and the TOC page's OpenSessionManager. The Shown,
 * Greyed and Reopen helpers inspect and rebuild the window by its scene path. The tests check that
 * the local tab comes first and that the last tab used carries over to the next window. The
 * Default tab appears only when a built-in session list resource exists, and the user tab stays
 * grey for an account without cloud access. The TOC test assembles its page from host commands,
 * then rebuilds it to show that the static lastPicked chooses the browser the new page starts
 * with.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J58 Open-session tabs: OpenSession_PanelManager with its OpenSession_PanelIcon tabs and OpenSession_Panel panels, and
// the TOC's OpenSessionManager with OpenSessionTabState ("LocalDirToggled"/"WebDirToggled").
public class OpenSessionTabsTests : SessionScene
{
    /// <summary>
    /// activeSelf ignores parents, so this reports the panel's own flag even when an ancestor is
    /// inactive.
    /// </summary>
    static bool Shown(string panel) { return Find(Window + "/" + panel).activeSelf; }

    bool Greyed(string tab)
    {
        // A tab counts as greyed only when both its button is disabled and its icon is tinted half
        // grey at a quarter alpha; either one alone fails.
        return !Get<UIButton>(Window + "/Tabs/" + tab).enabled && Get<UISprite>(Window + "/Tabs/" + tab + "/Icon").color == new Color(0.5f, 0.5f, 0.5f, 0.25f);
    }

    void Reopen()
    {
        // The new window has the same clone name, so the old one must be gone, one frame after
        // Destroy, before Window paths resolve to the new one.
        UnityEngine.Object.Destroy(Find(Window));
        Run("frames 1", "send \"UI Root/Toolbar/Open\" OnClick", "wait 1");
    }

    [Fact]
    public void TheLocalTabOpensFirstAndTheLastTabUsedIsRemembered()
    {
        if (Isolated()) return;
        Scene();
        Run("send \"UI Root/Toolbar/Open\" OnClick", "wait 1");

        Assert.Equal(OpenSession_PanelManager.State.local, OpenSession_PanelManager.use.state);
        Assert.True(Shown("Local"));
        // No other panel is visible, including the spinner and failure panels.
        Assert.False(Shown("User") || Shown("Default") || Shown("Zenvilin") || Shown("Spinner") || Shown("Fail"));
        Assert.True(Greyed("User"));
        Assert.False(Greyed("Local"));
        Assert.False(Shown("Tabs/Default"));   // no built-in sessions
        // The selected tab's button is white and the others are clear; the Zenvilin check below
        // confirms the colour moves with the selection.
        Assert.Equal(Color.white, Get<UIButton>(Window + "/Tabs/Local").defaultColor);
        Assert.Equal(Color.clear, Get<UIButton>(Window + "/Tabs/Zenvilin").defaultColor);

        Run("send \"" + Window + "/Tabs/Zenvilin\" OnClick", "frames 1");
        Assert.True(Shown("Zenvilin"));
        Assert.False(Shown("Local"));
        Assert.Equal(Color.white, Get<UIButton>(Window + "/Tabs/Zenvilin").defaultColor);

        // the next window opens on the tab last used
        Reopen();
        Assert.True(Shown("Zenvilin"));
        Assert.False(Shown("Local"));
    }

    [Fact]
    public void BuiltInSessionsBringTheDefaultTabAndTheCloudTabNeedsAnAccountWithCloudAccess()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        // Writes a built-in session list resource with one entry; its presence is what makes the
        // Default tab appear.
        WriteResource("DefaultSessions/sessionList.xml",
            "<ArrayOfSessionListItem><SessionListItem><title>Heart</title><discription>The heart</discription><sessionFile>heart</sessionFile></SessionListItem></ArrayOfSessionListItem>");
        Scene();
        SignIn("ann@school.example", "secret123");
        Run("send \"UI Root/Toolbar/Open\" OnClick", "wait 1");

        // signed in, but the account has no cloud-session key: the user tab stays grey
        Assert.True(User.use.userIsAuthenticated);
        // Being authenticated is not enough to ungrey the user tab.
        Assert.True(Greyed("User"));
        Assert.True(Shown("Tabs/Default"));
        Run("send \"" + Window + "/Tabs/Default\" OnClick", "frames 2");
        Assert.True(Shown("Default"));
        Assert.False(Shown("Local"));
    }

    [Fact]
    public void TheTOCPageSwitchesBetweenTheLocalAndWebBrowsersAndRemembersTheLastOne()
    {
        if (Isolated()) return;
        Scene();
        Run("new Prefabs/TOCLocal", "add Prefabs/TOCLocal TOCContentAnimations", "prefab Prefabs/TOCLocal Prefabs/TOCLocal",
            "new Prefabs/TOCWeb", "add Prefabs/TOCWeb TOCContentAnimations", "prefab Prefabs/TOCWeb Prefabs/TOCWeb");
        // Both radio buttons share one toggle group, so selecting one clears the other.
        foreach (string tab in new[] { "LocalDir", "WebDir" })
            Run("new TOC/Open/Tabs/" + tab, "add TOC/Open/Tabs/" + tab + " BoxCollider", "add TOC/Open/Tabs/" + tab + " UI_RadioButton",
                "set TOC/Open/Tabs/" + tab + " UI_RadioButton.toggleGroupName OpenSessionTabs", "set TOC/Open/Tabs/" + tab + " UI_RadioButton.buttonName " + tab);
        // The manager gets the two browser prefabs, and the two frames let it instantiate the
        // starting one.
        Run("add TOC/Open OpenSessionManager", "set TOC/Open OpenSessionManager.localBrowserPreface #Prefabs/TOCLocal",
            "set TOC/Open OpenSessionManager.webBrowserPrefab #Prefabs/TOCWeb",
            "add TOC/Open/Tabs OpenSessionTabState", "set TOC/Open/Tabs OpenSessionTabState.local #TOC/Open/Tabs/LocalDir:UI_RadioButton",
            "set TOC/Open/Tabs OpenSessionTabState.web #TOC/Open/Tabs/WebDir:UI_RadioButton", "frames 2");

        // A new page with no earlier choice starts on the local browser, and its tab is on.
        Assert.True(Exists("TOC/Open/TOCLocal(Clone)"));
        Assert.True(UI_RadioButton.GetButtonState("LocalDir"));

        Run("send TOC/Open/Tabs/WebDir OnClick", "frames 2");
        Assert.True(Exists("TOC/Open/TOCWeb(Clone)"));
        Assert.False(Exists("TOC/Open/TOCLocal(Clone)"));
        // lastPicked is read from the type, not from the page, so it outlives the TOC destroyed
        // next.
        Assert.Equal(OpenSessionManager.CurrentContent.web, OpenSessionManager.lastPicked);

        // the page made again starts on the web browser, its tab toggled
        UnityEngine.Object.Destroy(Find("TOC"));
        // The second page uses a new group and new button names, so GetButtonState, looked up by
        // name, cannot report the first page's buttons.
        Run("frames 1", "new TOC2/Open/Tabs/LocalDir", "add TOC2/Open/Tabs/LocalDir UI_RadioButton",
            "set TOC2/Open/Tabs/LocalDir UI_RadioButton.toggleGroupName OpenSessionTabs2", "set TOC2/Open/Tabs/LocalDir UI_RadioButton.buttonName LocalDir2",
            "new TOC2/Open/Tabs/WebDir", "add TOC2/Open/Tabs/WebDir UI_RadioButton",
            "set TOC2/Open/Tabs/WebDir UI_RadioButton.toggleGroupName OpenSessionTabs2", "set TOC2/Open/Tabs/WebDir UI_RadioButton.buttonName WebDir2",
            "add TOC2/Open OpenSessionManager", "set TOC2/Open OpenSessionManager.localBrowserPreface #Prefabs/TOCLocal",
            "set TOC2/Open OpenSessionManager.webBrowserPrefab #Prefabs/TOCWeb",
            "add TOC2/Open/Tabs OpenSessionTabState", "set TOC2/Open/Tabs OpenSessionTabState.local #TOC2/Open/Tabs/LocalDir:UI_RadioButton",
            "set TOC2/Open/Tabs OpenSessionTabState.web #TOC2/Open/Tabs/WebDir:UI_RadioButton", "frames 2");
        Assert.True(Exists("TOC2/Open/TOCWeb(Clone)"));
        Assert.True(UI_RadioButton.GetButtonState("WebDir2"));
    }
}
