/*
 * Exercises the sign-in page's reset password panel. A registered address gets the Success view,
 * an address with no domain is refused before any request, and an unregistered one shows the
 * service's refusal. The last part builds the r0 ResetPassword_Feedback button from commands and
 * clicks it with the service stopped.
 */
using UnityEngine;
using Xunit;

public class ResetPasswordTests : WebServiceTest
{
    const string Panel = "UI Root/FocusMenu/ResetPasswordPanel(Clone)";

    /// <summary>
    /// Types the address and presses Send; the one-second wait gives the request time to be
    /// answered before the caller checks the views.
    /// </summary>
    void Send(string email)
    {
        Type(Panel + "/Input/Email", email);
        Click(Panel + "/Input/Send");
        Run("wait 1");
    }

    [Fact]
    public void TheSignInPagesResetPasswordAsksTheServiceForARegisteredAddress()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        Started();
        Click(LoginPanel + "/ResetPassword");
        Run("wait 1");
        // only the form shows
        Assert.False(Find(Panel + "/Spinner").activeSelf || Find(Panel + "/Fail").activeSelf || Find(Panel + "/Success").activeSelf);

        Send("ann@school.example");

        Assert.Contains("action=RequestPasswordReset Email=ann@school.example", requests);
        Assert.True(Find(Panel + "/Success").activeSelf);
        Click(Panel + "/Back");
        Run("wait 1");
        Assert.NotNull(Find(LoginPanel));
    }

    [Fact]
    public void AnUnknownOrInvalidAddressAndANoAnswerShowTheirReasons()
    {
        if (Isolated()) return;
        Started();
        Click(LoginPanel + "/ResetPassword");
        Run("wait 1");
        Send("nobody");
        Assert.Equal("Email is invalid", Get<UILabel>(Panel + "/Fail/Feedback").text);
        // The invalid address is stopped by the panel itself, so no RequestPasswordReset line
        // exists yet.
        Assert.DoesNotContain("RequestPasswordReset", requests);
        Click(Panel + "/Back");
        Run("wait 1");
        Click(LoginPanel + "/ResetPassword");
        Run("wait 1");
        Send("nobody@school.example");
        Assert.Equal("Resetting password failed: Email address has not been registered", Get<UILabel>(Panel + "/Fail/Feedback").text);

        // the r0 feedback button, with the service gone: the failure arrives as a status it can read
        Run("new Reset/Email", "add Reset/Email UILabel", "set Reset/Email UILabel.text ann@school.example",
            "new Reset/Button", "add Reset/Button BoxCollider", "add Reset/Button UILabel", "add Reset/Button UIButton",
            "add Reset/Button ResetPassword_Feedback", "set Reset/Button ResetPassword_Feedback.emailLabel #Reset/Email:UILabel", "frames 1");
        service.Stop();
        Run("send Reset/Button OnClick", "wait 1");
        // The button writes the failure onto its own label, and no exception may have been
        // recorded while it did.
        Assert.Equal("An unhandled exception has occured", Get<UILabel>("Reset/Button").text);
        Assert.True(Engine.exceptions.Count == 0, string.Join("\n", Engine.exceptions));
    }
}
