/*
 * Covers three sign-in paths: the sign-in page reaching home, its feedback messages for local and
 * service refusals, and the security panel's form with its kept sign-in. The tests check the user
 * state and the panels shown, and use requests to tell whether the service was asked at all.
 */
using FocusPanelLogic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using VELLANEX.Security;
using Xunit;

public class SignInTests : WebServiceTest
{
    [Fact]
    public void ARegisteredAccountSignsInAndTheUserPanelShowsItsEmail()
    {
        if (Isolated()) return;
        StartSignedIn("ann@school.example", "secret123");

        Assert.True(User.use.userIsAuthenticated);
        Assert.Contains("action=AuthenticateUser2", requests);
        Assert.NotNull(Find("UI Root/FocusMenu/HomePanel(Clone)"));
        OpenUserPanel();
        Assert.Equal("Hello ann@school.example", Get<UILabel>(UserPanel + "/Title").text);
        // a sign-in carries no key: the app stays locked
        Assert.Empty(KeyModel.use.userKeychain);
        Assert.False(AuthorizeApplication.use.isAuthorizedForStandalone);
        Assert.False(User.use.userCanAccessSessions);
    }

    string Feedback { get { return Get<UILabel>(LoginPanel + "/Feedback").text; } }

    [Fact]
    public void AnEmptyFieldAWrongPasswordAndNoServiceShowTheirMessages()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        Started();

        SignIn("", "secret123");
        Assert.Equal("Email cannot be empty", Feedback);
        SignIn("ann@school", "secret123");
        Assert.Equal("Email is invalid", Feedback);
        SignIn("ann@school.example", "");
        Assert.Equal("Password cannot be empty", Feedback);
        // The three local checks run before any request, so no AuthenticateUser2 appears until an
        // address and password pass them.
        Assert.DoesNotContain("AuthenticateUser2", requests);

        // A well-formed but wrong password does reach the service, whose refusal shows as the
        // invalid-credentials message.
        SignIn("ann@school.example", "wrong1234");
        Assert.Matches("action=AuthenticateUser2 .*Email=ann@school.example", requests);
        Assert.Equal("Invalid user name or password.", Feedback);
        Assert.False(User.use.userIsAuthenticated);

        // Stopping the service makes the same correct sign-in fail with the connection message
        // instead of authenticating.
        service.Stop();
        SignIn("ann@school.example", "secret123");
        Assert.Equal("No internet connection detected", Feedback);
        Assert.False(User.use.userIsAuthenticated);
    }

    [Fact]
    public void TheSecurityPanelSignsInShowsTheRefusalAndTabsBetweenFields()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        StartAtSecurityPanel();
        Assert.True(Find(Security + "/Login/Form").activeInHierarchy);

        // Tab goes from the e-mail field to the password field
        Run("send " + Security + "/Login/Form/Email OnPointerClick", "key Tab", "frames 1");
        Assert.Equal(Find(Security + "/Login/Form/Password"), UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);

        // Submit is disabled while nothing has been typed.
        Assert.False(Get<MaterialUI.MaterialButton>(Security + "/Login/Form/Submit").interactable);
        SecuritySignIn("ann@school.example", "wrong1234");
        Assert.True(Find(Security + "/Login/Fail").activeSelf);
        Assert.Equal("Authentication Failed", Get<UnityEngine.UI.Text>(Security + "/Login/Fail/Text").text);
        Assert.False(UserModel.use.userIsAuthorized);

        Press("Login/Fail/Back");
        // With the third argument true the sign-in is kept, and the kept copy is the userLSD.json
        // file checked below.
        SecuritySignIn("ann@school.example", "secret123", true);
        Assert.True(UserModel.use.userIsAuthorized);
        Assert.True(UserModel.use.sessionExpiration > System.DateTime.UtcNow);   // the session's end, as the service answers it
        Assert.True(Find(Security + "/User").activeSelf);
        Assert.Equal("ann@school.example", Get<UnityEngine.UI.Text>(Security + "/User/Email").text);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(PathManager.use.userApplicationData, "userLSD.json")));
        Assert.Empty(KeyModel.use.userKeychain);
    }
}
