/*
 * Drives the profile and user panels with scripted scene commands against the web-service test
 * base. The first test builds a profile container whose SetInitialPanel holds a login prefab and a
 * profile prefab. It then checks which prefab is shown, and the container's fade and slide, before
 * sign-in, after sign-in and after logout. The second test opens the user panel while signed out
 * and expects the login panel to take its place.
 */
using FocusPanelLogic;
using PelteTo;
using UnityEngine;
using Xunit;

public class ProfilePanelTests : WebServiceTest
{
    [Fact]
    public void TheProfileSlidesInOnSignInGreetsTheUserAndItsLogoutShowsTheLogin()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        Started();
        Run("new Prefabs/ProfileLogin", "add Prefabs/ProfileLogin UILabel", "prefab Prefabs/ProfileLogin ProfileLogin",
            "new Prefabs/Profile/Title", "add Prefabs/Profile/Title UILabel", "add Prefabs/Profile/Title UserProfile_Title",
            "prefab Prefabs/Profile Profile",
            "new \"UI Root/Profile/Content\"", "add \"UI Root/Profile\" UIWidget", "add \"UI Root/Profile\" UserProfileContainerVisibility",
            "add \"UI Root/Profile/Content\" SetInitialPanel",
            "set \"UI Root/Profile/Content\" SetInitialPanel.loginPrefab #Prefabs/ProfileLogin",
            "set \"UI Root/Profile/Content\" SetInitialPanel.profilePrefab #Prefabs/Profile", "frames 2");
        Assert.NotNull(Find("UI Root/Profile/Content/ProfileLogin(Clone)"));
        // Before any sign-in, the login prefab is instantiated under Content and the container is
        // fully transparent.
        Assert.Equal(0f, Get<UIWidget>("UI Root/Profile").alpha);

        SignIn("ann@school.example", "secret123");

        Assert.Equal("Hello ann@school.example", Get<UILabel>("UI Root/Profile/Content/Profile(Clone)/Title").text);
        Assert.Equal(1f, Get<UIWidget>("UI Root/Profile").alpha);
        Assert.Equal(Vector3.zero, Find("UI Root/Profile").transform.localPosition);

        Run("send \"UI Root/Profile\" ClickOnLogout", "wait 1");
        Assert.False(User.use.userIsAuthenticated);
        Assert.Equal(0f, Get<UIWidget>("UI Root/Profile").alpha);
        // After logout the container is moved back out. The last argument is xUnit's precision, so
        // x must round to 550.0 at one decimal place.
        Assert.Equal(550f, Find("UI Root/Profile").transform.localPosition.x, 1);
    }

    [Fact]
    public void TheUserPanelOpenedWhileSignedOutGoesToTheLoginPanel()
    {
        if (Isolated()) return;
        Started();
        LoginUserPanel first = Find("UI Root/FocusMenu").GetComponentInChildren<LoginUserPanel>();
        FocusMenuManager.use.NewFocusMenu(Find("Prefabs/UserPanel"));
        Run("wait 2");
        // This uses == rather than Assert.Null because Unity's overloaded == also treats a
        // destroyed panel as null.
        Assert.True(first == null);
        Assert.NotNull(Find("UI Root/FocusMenu").GetComponentInChildren<LoginUserPanel>());
        Assert.Null(Find("UI Root/FocusMenu").transform.Find("UserPanel(Clone)"));
    }
}
