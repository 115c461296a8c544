/*
 * Tests resending the verification email. The focus-menu resend panel takes its address from the
 * sign-in page. A feedback button built in the scene is enabled or disabled by LoginFailed
 * notifications and reports the service's answer on its own label.
 */
using FocusPanelLogic;
using UnityEngine;
using Xunit;

public class ResendVerificationTests : WebServiceTest
{
    const string Panel = "UI Root/FocusMenu/ResendVerificationPanel(Clone)";

    /// <summary>The sign-in page keeps the typed address; the verify-email panel (LogginIn's answer to status 32) resends to it.</summary>
    void OpenResendPanelFor(string email)
    {
        // The address is typed and the sign-in page left through its ResetPassword button. The
        // resend panel is then opened directly in the focus menu, and the tests expect its request
        // to carry that address.
        Run("set \"" + LoginPanel + "/Email\" UIInput.value " + email, "send \"" + LoginPanel + "/ResetPassword\" OnClick", "wait 1");
        FocusMenuManager.use.NewFocusMenu(Find("Prefabs/ResendVerificationPanel"));
        Run("wait 1");
    }

    [Fact]
    public void TheVerifyEmailPanelResendsToTheAddressTypedOnTheSignInPage()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        Started();
        OpenResendPanelFor("ann@school.example");

        Run("send \"" + Panel + "/Input/Send\" OnClick", "wait 1");

        // The resend request must carry exactly the address typed on the sign-in page, and the
        // spinner is off once the answer has arrived.
        Assert.Matches("action=ResendEmailVerification Email=ann@school.example", requests);
        Assert.True(Find(Panel + "/Success").activeSelf);
        Assert.False(Find(Panel + "/Spinner").activeSelf);
    }

    [Fact]
    public void AnUnregisteredAddressShowsWhyAndTheFeedbackButtonFollowsTheSignInStatus()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        Started();
        OpenResendPanelFor("nobody@school.example");
        Run("send \"" + Panel + "/Input/Send\" OnClick", "wait 1");
        Assert.True(Find(Panel + "/Fail").activeSelf);
        // An address the service does not know shows the Fail child, with the service's reason
        // appended to the fixed prefix.
        Assert.Equal("Resending Email failed:Email address has not been registered", Get<UILabel>(Panel + "/Fail/Feedback").text);

        // The button reads its address from an emailLabel set to the registered account.
        Run("new Resend/Email", "add Resend/Email UILabel", "set Resend/Email UILabel.text ann@school.example",
            "new Resend/Button", "add Resend/Button BoxCollider", "add Resend/Button UILabel", "add Resend/Button UIButton",
            "add Resend/Button ResendEmailVerification_Feedback",
            "set Resend/Button ResendEmailVerification_Feedback.emailLabel #Resend/Email:UILabel", "frames 1");
        // A LoginFailed with status 2 disables the button, while EmailNotVerified enables it.
        NotificationCenter.DefaultCenter().PostNotification(null, "LoginFailed", 2);
        Assert.False(Get<UIButton>("Resend/Button").isEnabled);
        NotificationCenter.DefaultCenter().PostNotification(null, "LoginFailed", (int)LoginErrorType.EmailNotVerified);
        Assert.True(Get<UIButton>("Resend/Button").isEnabled);

        Run("send Resend/Button OnClick", "wait 1");
        // The result is written to the button's own UILabel rather than to a separate feedback
        // label.
        Assert.Equal("Email sent! Make sure to check your spam folder.", Get<UILabel>("Resend/Button").text);
    }
}
