/*
 * Checks that asking for a trial from the signed-in security panel sends a RequestTrial request
 * carrying the configured product slug. It then expects the service's refusal in the user view's
 * fail panel, the progress panel hidden, no follow-up key fetch, an empty user keychain and the
 * application still locked.
 */
using UnityEngine.UI;
using VELLANEX.Security;
using Xunit;

public class RequestTrialTests : WebServiceTest
{
    [Fact]
    public void ATrialRequestGetsTheServicesRefusal()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        Started();
        BuildSecurityPanel();
        SecurityController_SecurityPanel.use.ShowUserPanel();
        SecuritySignIn("ann@school.example", "secret123");
        // The slugs are set after sign-in and before the click, so the request built on that click
        // can carry the product slug the first assertion looks for.
        Run("set Settings SecurityController_Desktop.productSlug obvora", "set Settings SecurityController_Desktop.trialSlug obvora-trial");

        Run("send " + Security + "/User ClickOnRequestTrial", "wait 1");

        Assert.Matches("action=RequestTrial .*ProductSlug=obvora", requests);
        Assert.Equal("RequestTrial refused: this service grants no licence keys, seats or trials.", Get<Text>(Security + "/User/Fail/Text").text);
        Assert.False(Find(Security + "/User/Progress").activeSelf);
        Assert.DoesNotContain("GetUserKeys", requests);
        Assert.Empty(KeyModel.use.userKeychain);
        Assert.False(SecurityModel.use.applicationIsUnlocked);
    }
}
