using FocusPanelLogic;
using PelteTo;
using UnityEngine;
using Xunit;

// J37 the user profile: the dock's user panel greets the signed-in user and sends a signed-out one to the login panel;
// the r0 profile container (SetInitialPanel, UserProfileContainerVisibility) slides in on sign-in.
public class ProfilePanelTests : WebServiceTest
{
    [Fact]
    public void TheProfileSlidesInOnSignInTheUserPanelGreetsTheUserAndTheProfilesLogoutShowsTheLogin()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        Started();
        Run("new Prefabs/ProfileLogin", "prefab Prefabs/ProfileLogin ProfileLogin", "new Prefabs/Profile", "prefab Prefabs/Profile Profile",
            "new \"UI Root/Profile/Content\"", "add \"UI Root/Profile\" UIWidget", "add \"UI Root/Profile\" UserProfileContainerVisibility",
            "add \"UI Root/Profile/Content\" SetInitialPanel",
            "set \"UI Root/Profile/Content\" SetInitialPanel.loginPrefab #Prefabs/ProfileLogin",
            "set \"UI Root/Profile/Content\" SetInitialPanel.profilePrefab #Prefabs/Profile", "frames 2");
        Assert.NotNull(Find("UI Root/Profile/Content/ProfileLogin(Clone)"));
        Assert.Equal(0f, Get<UIWidget>("UI Root/Profile").alpha);

        SignIn("ann@school.example", "secret123");

        Assert.NotNull(Find("UI Root/Profile/Content/Profile(Clone)"));
        Assert.Equal(1f, Get<UIWidget>("UI Root/Profile").alpha);
        Assert.Equal(Vector3.zero, Find("UI Root/Profile").transform.localPosition);
        OpenUserPanel();
        Assert.Equal("Hello ann@school.example", Get<UILabel>(UserPanel + "/Title").text);

        Run("send \"UI Root/Profile\" ClickOnLogout", "wait 1");
        Assert.False(User.use.userIsAuthenticated);
        Assert.Equal(0f, Get<UIWidget>("UI Root/Profile").alpha);
        Assert.Equal(550f, Find("UI Root/Profile").transform.localPosition.x, 1);
    }

    [Fact]
    public void TheUserPanelOpenedWhileSignedOutGoesToTheLoginPanel()
    {
        if (Isolated()) return;
        StartPlayer();
        // a session given at start (the command line, which a start in the test's process can't take): home and the dock
        // while signed out, the menu hidden
        ObvoRa.CommandLineArgsManager.loadingSessionAtStartup = true;
        Run("wait 8");
        Click("UI Root/Toolbar/Menu");
        Run("wait 1");

        OpenUserPanel();
        Run("wait 1");
        Assert.NotNull(Find("UI Root/FocusMenu").GetComponentInChildren<LoginUserPanel>());
        Assert.Null(Find("UI Root/FocusMenu").transform.Find("UserPanel(Clone)"));
    }
}
