/*
 * Both tests share a starting point built by SignInUnverified: an account registered unverified, a
 * refused sign-in, and the resend panel showing only its input view. They then differ in whether
 * the service answers the Send click.
 */
using PelteTo;
using UnityEngine;
using Xunit;

// J41 resend the verification e-mail: an unverified account's sign-in (status 32) opens the verify-e-mail panel, which
// resends the link to the address typed on the sign-in page; the link verifies the account.
public class ResendVerificationTests : WebServiceTest
{
    const string Panel = "UI Root/FocusMenu/ResendVerificationPanel(Clone)";

    void SignInUnverified()
    {
        RegisterAccount("ann@school.example", "secret123", false);
        Started();
        SignIn("ann@school.example", "secret123");
        Assert.False(User.use.userIsAuthenticated);
        Assert.True(Find(Panel + "/Input").activeSelf);
        Assert.False(Find(Panel + "/Spinner").activeSelf || Find(Panel + "/Fail").activeSelf || Find(Panel + "/Success").activeSelf);
    }

    [Fact]
    public void AnUnverifiedSignInOpensTheVerifyPanelWhoseResentLinkLetsTheUserIn()
    {
        if (Isolated()) return;
        SignInUnverified();

        Click(Panel + "/Input/Send");
        Run("wait 1");

        Assert.Matches("action=ResendEmailVerification Email=ann@school.example", requests);
        Assert.True(Find(Panel + "/Success").activeSelf);
        Assert.False(Find(Panel + "/Spinner").activeSelf);
        // 3 pieces is two logged e-mails to the address, so Send produced one more beyond the
        // earlier one.
        Assert.Equal(3, requests.Split("e-mail to ann@school.example").Length);
        OpenVerificationLink("ann@school.example");
        Click(Panel + "/Back");
        Run("wait 1");
        SignIn("ann@school.example", "secret123");
        Assert.True(User.use.userIsAuthenticated);
        Assert.NotNull(Find("UI Root/FocusMenu/HomePanel(Clone)"));
    }

    [Fact]
    public void WithTheServiceGoneThePanelShowsWhy()
    {
        if (Isolated()) return;
        SignInUnverified();
        // With the web service down, the Send click must end in the Fail view with the reason, not
        // in a thrown exception.
        WebDown();

        Click(Panel + "/Input/Send");
        Run("wait 1");

        Assert.True(Find(Panel + "/Fail").activeSelf);
        Assert.StartsWith("Resending Email failed:", Get<UILabel>(Panel + "/Fail/Feedback").text);
        NoExceptions();
    }
}
