/*
 * Checks which tab and panel the open-session window shows, and how the TOC's open-session page
 * switches between its local and web browsers. Helpers judge the tabs: a panel counts as shown
 * when its object is active, and a tab counts as greyed when its button is disabled and its icon
 * has the dim grey colour. The tests reopen the window from the toolbar to check that the last tab
 * used is remembered, write a built-in session list so that the default tab appears, and sign in
 * without cloud access to show the user tab staying grey.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J58 Open-session tabs: OpenSession_PanelManager with its OpenSession_PanelIcon tabs and OpenSession_Panel panels, and
// the TOC's OpenSessionManager with OpenSessionTabState ("LocalDirToggled"/"WebDirToggled").
public class OpenSessionTabsTests : SessionScene
{
    static bool Shown(string panel) { return Find(Window + "/" + panel).activeSelf; }

    bool Greyed(string tab)
    {
        // Both conditions must hold: a disabled button with a normal icon, or a grey icon on an
        // enabled button, does not count as greyed.
        return !Get<UIButton>(Window + "/Tabs/" + tab).enabled && Get<UISprite>(Window + "/Tabs/" + tab + "/Icon").color == new Color(0.5f, 0.5f, 0.5f, 0.25f);
    }

    void Reopen()
    {
        Click("UI Root/Toolbar/Open");
        Run("wait 1");
    }

    [Fact]
    public void TheLocalTabOpensFirstAndTheLastTabUsedIsRemembered()
    {
        if (Isolated()) return;
        Scene();
        Click("UI Root/Toolbar/Open");
        Run("wait 1");

        Assert.Equal(OpenSession_PanelManager.State.local, OpenSession_PanelManager.use.state);
        Assert.True(Shown("Local"));
        // On first opening, with nobody signed in, only the local panel is active and the user tab
        // is greyed.
        Assert.False(Shown("User") || Shown("Default") || Shown("Zenvilin") || Shown("Spinner") || Shown("Fail"));
        Assert.True(Greyed("User"));
        Assert.False(Greyed("Local"));
        Assert.False(Shown("Tabs/Default"));   // no built-in sessions
        // The selected tab's button has a white default colour, and unselected tabs have a clear
        // one.
        Assert.Equal(Color.white, Get<UIButton>(Window + "/Tabs/Local").defaultColor);
        Assert.Equal(Color.clear, Get<UIButton>(Window + "/Tabs/Zenvilin").defaultColor);

        Click(Window + "/Tabs/Zenvilin");
        Assert.True(Shown("Zenvilin"));
        Assert.False(Shown("Local"));
        Assert.Equal(Color.white, Get<UIButton>(Window + "/Tabs/Zenvilin").defaultColor);

        // the next window opens on the tab last used
        Reopen();
        // The remembered tab survives closing and reopening the window.
        Assert.True(Shown("Zenvilin"));
        Assert.False(Shown("Local"));
    }

    [Fact]
    public void BuiltInSessionsBringTheDefaultTabAndTheCloudTabNeedsAnAccountWithCloudAccess()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        // The one-entry session list is written before the scene loads, which is what brings the
        // Default tab.
        WriteResource("DefaultSessions/sessionList.xml",
            "<ArrayOfSessionListItem><SessionListItem><title>Heart</title><discription>The heart</discription><sessionFile>heart</sessionFile></SessionListItem></ArrayOfSessionListItem>");
        Scene();
        SignIn("ann@school.example", "secret123");
        Click("UI Root/Toolbar/Open");
        Run("wait 1");

        // signed in, but the account has no cloud-session key: the user tab stays grey
        Assert.True(User.use.userIsAuthenticated);
        // Being authenticated is not enough for the user tab; without cloud access it stays
        // greyed.
        Assert.True(Greyed("User"));
        Assert.True(Shown("Tabs/Default"));
        Click(Window + "/Tabs/Default");
        Assert.True(Shown("Default"));
        Assert.False(Shown("Local"));
    }

    [Fact]
    public void TheTOCPageSwitchesBetweenTheLocalAndWebBrowsersAndRemembersTheLastOne()
    {
        if (Isolated()) return;
        const string O = "UI Root/Content/TOCOpenSession(Clone)";
        host.StartLevel("TOC_Desktop");
        Run("wait 1");
        Click("UI Root/Tabs/OpenSession");
        Assert.True(Exists(O + "/TOCLocal(Clone)"));
        // The page opens on the local browser with its LocalDir radio button set.
        Assert.True(UI_RadioButton.GetButtonState("LocalDir"));

        Click(O + "/Tabs/WebDir");
        Assert.True(Exists(O + "/TOCWeb(Clone)"));
        Assert.False(Exists(O + "/TOCLocal(Clone)"));
        // Switching to the web browser destroys the local one and records web in lastPicked, a
        // static that outlives the page.
        Assert.Equal(OpenSessionManager.CurrentContent.web, OpenSessionManager.lastPicked);

        // the page shown again (from another tab) starts on the web browser, its tab toggled
        Click("UI Root/Tabs/Intro");
        // Leaving for another tab and coming back rebuilds the page from lastPicked, so it starts
        // on the web browser with WebDir toggled.
        Click("UI Root/Tabs/OpenSession");
        Assert.True(Exists(O + "/TOCWeb(Clone)"));
        Assert.False(Exists(O + "/TOCLocal(Clone)"));
        Assert.True(UI_RadioButton.GetButtonState("WebDir"));
    }
}
