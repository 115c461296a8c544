using UnityEngine;
using VELLANEX.Security;
using Xunit;

public class SimplePanelsTests : WebServiceTest
{
    void View(string path, string view, params string[] inputs)
    {
        foreach (string i in inputs) Run("new " + path + "/" + i, "add " + path + "/" + i + " UIInput", "set " + path + " " + view + "." + i + " #" + path + "/" + i + ":UIInput");
        Run("new " + path + "/Error", "add " + path + "/Error UILabel", "set " + path + " " + view + ".ErrorLabel #" + path + "/Error:UILabel");
    }

    [Fact]
    public void TheSimpleLoginSignsInAndHidesItsWindow()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        Started();
        Run("new Simple/Login", "add Simple/Login TweenPosition", "add Simple/Login UserLoginView", "add Simple/Login UserLoginController");
        View("Simple/Login", "UserLoginView", "UsernameLabel", "PasswordLabel");
        Run("send Simple/Login ShowWindow", "wait 1");
        var view = Get<UserLoginView>("Simple/Login");
        Assert.True(view.IsShown());
        var login = Get<UserLoginController>("Simple/Login");

        login.SubmitClicked("ann@school.example", "short");
        Assert.Equal("Passwords must be at least 8 characters, have at least one digit, and have no spaces.", Get<UILabel>("Simple/Login/Error").text);
        login.SubmitClicked("ann@school.example", "wrong1234");
        Run("wait 1");
        Assert.Equal("Authentication Failed", Get<UILabel>("Simple/Login/Error").text);

        login.SubmitClicked("ann@school.example", "secret123");
        Run("wait 1");
        Assert.False(view.IsShown());
        Assert.Equal(new Vector3(-222, 115, 0), Find("Simple/Login").transform.localPosition);
        Assert.True(UserModel.use.userIsAuthorized);
    }

    [Fact]
    public void TheSimpleRegisterSendsTheSignedInUserAndShowsTheRefusal()
    {
        if (Isolated()) return;
        StartSignedIn();
        Run("new Simple/Register", "add Simple/Register TweenPosition", "add Simple/Register UserRegisterView", "add Simple/Register UserRegisterController");
        View("Simple/Register", "UserRegisterView", "UsernameLabel", "PasswordLabel", "ConfirmPasswordLabel", "EmailLabel", "LicenseKeyLabel");
        Run("frames 1");
        var register = Get<UserRegisterController>("Simple/Register");

        register.SubmitClicked("eve@school.example", "secret123", "secret123", "eve@school.example", "");
        Assert.Equal("Invalid license key.", Get<UILabel>("Simple/Register/Error").text);

        register.SubmitClicked("eve@school.example", "secret123", "secret123", "eve@school.example", "KEY-1234");
        Run("wait 1");
        // the key goes to the stored (signed-in) user, not the one typed
        Assert.Matches("action=RegisterKey .*UserName=ann@school.example", requests);
        Assert.Matches("action=RegisterKey .*LicenseKeyId=KEY-1234", requests);
        Assert.StartsWith("RegisterKey refused", Get<UILabel>("Simple/Register/Error").text);
    }
}
