/*
 * Builds an account-activation form on the running Player, with three inputs, a feedback label, a
 * spinner and a button carrying EnableActivateButton wired to them. It then presses the button
 * three times: with nothing typed, with only an email, and with an email and a code. The first two
 * presses must stop at validation, with feedback text and no notification. The last must post the
 * code as a "ClickActivateAccount" notification, set the current user's email, show the spinner
 * and disable the button.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ActivateAccountTests : PlayerTest
{
    /// <summary>Hears the button's notification, as an observer of "ClickActivateAccount" would.</summary>
    public class Listener : MonoBehaviour
    {
        public List<string> codes = new List<string>();
        /// <summary>
        /// Start runs before the component's first update, not in AddComponent, so the test runs
        /// "frames 1" after adding it to be sure it is registered before any click.
        /// </summary>
        void Start() { NotificationCenter.DefaultCenter().AddObserver(this, "ClickActivateAccount"); }
        /// <summary>
        /// Keeps every code sent, so the test can check both that a press posted a notification and
        /// which code it carried.
        /// </summary>
        void ClickActivateAccount(Notification n) { codes.Add((string)n.data); }
    }

    [Fact]
    public void TheActivateButtonPostsTheCodeAndWaits()
    {
        // When Isolated() is true the test returns at once and passes without checking anything.
        if (Isolated()) return;
        StartPlayer();
        foreach (string f in new[] { "Email", "RegistrationEmail", "Code" }) Run("new Activate/" + f, "add Activate/" + f + " UIInput");
        Run("new Activate/Feedback", "add Activate/Feedback UILabel", "new Activate/Spinner",
            "new Activate/Button", "add Activate/Button BoxCollider", "add Activate/Button UIButton", "add Activate/Button EnableActivateButton",
            "set Activate/Button EnableActivateButton.emailInput #Activate/Email:UIInput",
            "set Activate/Button EnableActivateButton.registrationEmailInput #Activate/RegistrationEmail:UIInput",
            "set Activate/Button EnableActivateButton.codeInput #Activate/Code:UIInput",
            "set Activate/Button EnableActivateButton.feedback #Activate/Feedback:UILabel",
            "set Activate/Button EnableActivateButton.spinner #Activate/Spinner", "frames 1");
        Listener listener = new GameObject("Listener").AddComponent<Listener>();
        Run("frames 1");

        // With every input empty the email is checked before the code, so the feedback names the
        // email.
        Run("send Activate/Button OnClick");
        Assert.Equal("Enter a valid email", Get<UILabel>("Activate/Feedback").text);
        Run("set Activate/Email UIInput.value ann@school.example", "send Activate/Button OnClick");
        Assert.Equal("Enter an Activation Code", Get<UILabel>("Activate/Feedback").text);
        // Neither failed press reached the listener, so a validation failure posts no
        // notification.
        Assert.Empty(listener.codes);

        // This press uses OnSubmit instead of OnClick, so both messages are covered; the list must
        // then hold exactly one code.
        Run("set Activate/Code UIInput.value 123456", "send Activate/Button OnSubmit", "wait 1");
        Assert.Equal(new[] { "123456" }, listener.codes);
        // A valid press copies the typed email to the current user, shows the spinner and disables
        // the button while the answer is awaited.
        Assert.Equal("ann@school.example", PelteTo.User.use.currentUser.Email);
        Assert.True(Find("Activate/Spinner").activeSelf);
        Assert.False(Get<UIButton>("Activate/Button").isEnabled);
    }
}
