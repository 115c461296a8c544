using UnityEngine;
using VELLANEX.Security;
using Xunit;

// J39 the simple sign-in and register forms of the user window that the upper-right User button makes: nothing in the
// program shows the window or calls the controllers' SubmitClicked, so the tests do it as their missing callers would.
public class SimplePanelsTests : WebServiceTest
{
    const string W = "UI Root/Camera/UserWindow(Clone)";

    void OpenUserWindow() { Click("UI Root/UpperRight/User"); Run("frames 1"); }

    [Fact]
    public void TheSimpleLoginSignsInAndHidesItsWindow()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        Started();
        OpenUserWindow();
        Run("send \"" + W + "\" ShowWindow", "wait 1");
        var view = Get<UserLoginView>(W);
        Assert.True(view.IsShown());
        var login = Get<UserLoginController>(W);

        login.SubmitClicked("ann@school.example", "short");
        Assert.Equal("Passwords must be at least 8 characters, have at least one digit, and have no spaces.", Get<UILabel>(W + "/Login/Error").text);
        login.SubmitClicked("ann@school.example", "wrong1234");
        Run("wait 1");
        Assert.Equal("Authentication Failed", Get<UILabel>(W + "/Login/Error").text);

        login.SubmitClicked("ann@school.example", "secret123");
        Run("wait 1");
        Assert.False(view.IsShown());
        Assert.Equal(new Vector3(-222, 115, 0), Find(W).transform.localPosition);
        Assert.True(UserModel.use.userIsAuthorized);
    }

    [Fact]
    public void TheSimpleRegisterSendsTheSignedInUserAndShowsTheRefusal()
    {
        if (Isolated()) return;
        StartSignedIn();
        OpenUserWindow();
        var register = Get<UserRegisterController>(W);

        register.SubmitClicked("eve@school.example", "secret123", "secret123", "eve@school.example", "");
        Assert.Equal("Invalid license key.", Get<UILabel>(W + "/Register/Error").text);

        register.SubmitClicked("eve@school.example", "secret123", "secret123", "eve@school.example", "KEY-1234");
        Run("wait 1");
        // the key goes to the stored (signed-in) user, not the one typed
        Assert.Matches("action=RegisterKey .*UserName=ann@school.example", requests);
        Assert.Matches("action=RegisterKey .*LicenseKeyId=KEY-1234", requests);
        Assert.StartsWith("RegisterKey refused", Get<UILabel>(W + "/Register/Error").text);
    }
}
