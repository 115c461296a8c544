/*
 * Checks the older standalone authorise panel, built by host commands with labels and a submit
 * button. Given an expired key, it shows the expiry date, NA seats and an Authorize label.
 * Clicking sends RegisterKey, shows the service's refusal in red, hides the button and adds no
 * local key. The button comes back after a wait.
 */
using System;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class LegacyPanelsTests : WebServiceTest
{
    [Fact]
    public void AuthorisingWithAKeyGetsTheServicesRefusalAndAddsNoLocalKey()
    {
        if (Isolated()) return;
        StartSignedIn();
        foreach (string l in new[] { "Expiration", "Seats", "Feedback" }) Run("new Standalone/" + l, "add Standalone/" + l + " UILabel");
        Run("new Standalone/Authorize/Label", "add Standalone/Authorize BoxCollider", "add Standalone/Authorize/Label UILabel",
            "add Standalone CanAuthorizeStandaloneManager",
            "set Standalone CanAuthorizeStandaloneManager.expirationDate #Standalone/Expiration:UILabel",
            "set Standalone CanAuthorizeStandaloneManager.numberOfSeats #Standalone/Seats:UILabel",
            "set Standalone CanAuthorizeStandaloneManager.feedback #Standalone/Feedback:UILabel",
            "set Standalone CanAuthorizeStandaloneManager.submitButton #Standalone/Authorize");
        // The next lines expect this key's expiry to fall three days before today.
        Get<CanAuthorizeStandaloneManager>("Standalone").myKey = ExpiredUserKey("K-0001", 8);
        Run("frames 2");
        Assert.Equal("Authorization will expire: " + DateTime.Today.AddDays(-3).ToString("MMM d yyyy"), Get<UILabel>("Standalone/Expiration").text);
        Assert.Equal("Number of Keys: NA", Get<UILabel>("Standalone/Seats").text);
        Assert.Equal("Authorize", Get<UILabel>("Standalone/Authorize/Label").text);

        Run("send Standalone OnAuthorizeClick", "wait 1");

        Assert.Matches("action=RegisterKey .*LicenseKeyId=K-0001", requests);
        Assert.Equal("Unable to use key: RegisterKey refused: this service grants no licence keys, seats or trials.", Get<UILabel>("Standalone/Feedback").text);
        Assert.Equal(Color.red, Get<UILabel>("Standalone/Feedback").color);
        // The button is hidden right after the refusal and must be active again after the 3-second
        // wait below.
        Assert.False(Find("Standalone/Authorize").activeSelf);
        Assert.False(LocalKeyController.use.IsUsingKey("K-0001"));
        Assert.False(AuthorizeApplication.use.isAuthorizedForStandalone);
        Run("wait 3");
        Assert.True(Find("Standalone/Authorize").activeSelf);
    }
}
