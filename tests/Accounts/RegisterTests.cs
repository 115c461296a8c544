/*
 * Drives three register forms against the account service: the sign-in page's register panel, a
 * keyboard register button built from commands, and the security panel's register form. Each test
 * first runs into the form's own field rules, then gets the service's acceptance and its refusal
 * of an address already in use. Whether a submission reached the service is judged from the logged
 * text in requests, so a form check that stops a submission shows up as a missing action line.
 */
using PelteTo;
using UnityEngine;
using VELLANEX.Security;
using Xunit;

public class RegisterTests : WebServiceTest
{
    const string Form = "UI Root/FocusMenu/RegisterPanel(Clone)";

    /// <summary>
    /// Types all three fields anew and submits, so each call stands on its own; the 2 s wait after
    /// Submit lets the answer arrive before the caller reads Feedback.
    /// </summary>
    void Fill(string email, string password, string confirm)
    {
        // a refused field hides Submit for the 3 s its message shows
        Run("wait 3.5");
        Retype(Form + "/Email", email);
        Retype(Form + "/Password", password);
        Retype(Form + "/ConfirmPassword", confirm);
        Click(Form + "/Submit");
        Run("wait 2");
    }

    string Feedback { get { return Get<UILabel>(Form + "/Feedback").text; } }

    [Fact]
    public void AnAccountRegisteredThroughTheFormCanSignIn()
    {
        if (Isolated()) return;
        Started();
        Click(LoginPanel + "/Register");
        Run("wait 1");

        Fill("bob@school.example", "secret123", "secret123");

        // The logged line names the action first and the other fields after it, so .* skips
        // whatever fields come between.
        Assert.Matches("action=RegisterAccount .*Email=bob@school.example", requests);
        Assert.NotNull(Find(LoginPanel));
        // An account stays unverified until its link is opened, and an unverified sign-in does not
        // authenticate, so the link must be followed before SignIn.
        OpenVerificationLink("bob@school.example");
        SignIn("bob@school.example", "secret123");
        Assert.True(User.use.userIsAuthenticated);
        Assert.Equal("bob@school.example", User.use.currentUser.Email);
    }

    [Fact]
    public void TheFormChecksItsFieldsAndAnAddressInUseShowsTheFailedPanel()
    {
        if (Isolated()) return;
        RegisterAccount("bob@school.example", "secret123");
        Started();
        Click(LoginPanel + "/Register");
        Run("wait 1");

        // Each fill breaks one rule: an address with no domain, a differing confirmation, 6
        // characters, then 10 letters with no digit.
        Fill("bob", "secret123", "secret123");
        Assert.Equal("Email is invalid", Feedback);
        Fill("bob@school.example", "secret123", "secret124");
        Assert.Equal("Passwords do not match", Feedback);
        Fill("bob@school.example", "short1", "short1");
        Assert.Equal("Password must be at least 8 characters long", Feedback);
        Fill("bob@school.example", "longenough", "longenough");
        Assert.Equal("Password must contain at least one number", Feedback);
        // Split gives one piece more than there are matches, so 2 pieces is a single
        // RegisterAccount line: none of the four refused fills reached the service.
        Assert.Equal(2, requests.Split("action=RegisterAccount").Length);

        Fill("bob@school.example", "secret123", "secret123");
        // The valid fill does reach the service (3 pieces, two lines), which refuses the address
        // registered at the test's start.
        Assert.Equal(3, requests.Split("action=RegisterAccount").Length);
        Assert.Equal("Unable to Register. Please check the log.", Get<UILabel>("UI Root/FocusMenu/RegistrationFailedPanel(Clone)/Label").text);
    }

    [Fact]
    public void TheKeyboardRegisterButtonReportsSuccessAndFailure()
    {
        if (Isolated()) return;
        Started();
        Click(LoginPanel + "/Register");
        Run("wait 1");
        foreach (string f in new[] { "Email", "Password", "Confirm" }) Run("new Keyboard/" + f, "add Keyboard/" + f + " UIInput");
        Run("new Keyboard/Feedback", "add Keyboard/Feedback UILabel", "new Keyboard/Spinner",
            "new Keyboard/Register", "add Keyboard/Register BoxCollider", "add Keyboard/Register UIButton", "add Keyboard/Register EnableRegisterButton",
            "set Keyboard/Register EnableRegisterButton.emailInput #Keyboard/Email:UIInput",
            "set Keyboard/Register EnableRegisterButton.passwordInput #Keyboard/Password:UIInput",
            "set Keyboard/Register EnableRegisterButton.confirmPasswordInput #Keyboard/Confirm:UIInput",
            "set Keyboard/Register EnableRegisterButton.feedback #Keyboard/Feedback:UILabel",
            "set Keyboard/Register EnableRegisterButton.spinner #Keyboard/Spinner",
            "set Keyboard/Email UIInput.value cid@school.example",
            "set Keyboard/Password UIInput.value secret123", "set Keyboard/Confirm UIInput.value secret12", "frames 1");

        // The confirmation secret12 differs from secret123, so the match check fails within one
        // frame.
        Run("send Keyboard/Register OnSubmit", "frames 1");
        Assert.Equal("Passwords do not match", Get<UILabel>("Keyboard/Feedback").text);

        Run("set Keyboard/Confirm UIInput.value secret123", "send Keyboard/Register OnClick", "wait 1");
        Assert.StartsWith("Success!", Get<UILabel>("Keyboard/Feedback").text);
        Assert.False(Find("Keyboard/Spinner").activeSelf);

        // A second click registers the same address again, so the service refuses it; the button
        // must be enabled again afterwards so another try is possible.
        Run("send Keyboard/Register OnClick", "wait 1");
        Assert.Equal("Unable to Register. Please check the log.", Get<UILabel>("Keyboard/Feedback").text);
        Assert.Equal(Color.red, Get<UILabel>("Keyboard/Feedback").color);
        Assert.True(Get<UIButton>("Keyboard/Register").isEnabled);
    }

    [Fact]
    public void TheSecurityPanelsRegisterFormShowsTheServicesAnswer()
    {
        if (Isolated()) return;
        StartAtSecurityPanel();
        Press("Login/Form/Register");
        string r = Security + "/Register";

        Enter("Register/Form/Email", "dan@school.example");
        Enter("Register/Form/Password", "secret");
        Enter("Register/Form/FirstName", "Dan");
        Press("Register/Form/Submit");
        Assert.True(Find(r + "/Fail").activeSelf);
        Assert.StartsWith("Passwords must be at least 8 characters", Get<UnityEngine.UI.Text>(r + "/Fail/Text").text);

        Press("Register/Fail/Back");
        Enter("Register/Form/Password", "secret123");
        Press("Register/Form/Submit");
        Assert.True(Find(r + "/Success").activeSelf);
        Assert.Matches("action=RegisterAccount .*FirstName=Dan", requests);

        // on to the login form, and back to the kept form
        Press("Register/Success/Back");
        Press("Login/Form/Register");
        // The form kept dan's fields, so this submits the address just registered and gets the
        // in-use refusal.
        Press("Register/Form/Submit");
        Assert.Equal("Email address is in use by another user.", Get<UnityEngine.UI.Text>(r + "/Fail/Text").text);
    }
}
