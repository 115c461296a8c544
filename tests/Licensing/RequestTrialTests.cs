/*
 * Signs in through the security panel and presses Trial. The service's refusal must reach the
 * panel's fail text, the progress indicator must hide, and nothing may unlock.
 */
using UnityEngine.UI;
using VELLANEX.Security;
using Xunit;

// J30 the security panel's trial request, with the product and trial slugs of the start scene.
public class RequestTrialTests : WebServiceTest
{
    [Fact]
    public void ATrialRequestGetsTheServicesRefusal()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        StartAtSecurityPanel();
        SecuritySignIn("ann@school.example", "secret123");

        Press("User/Input/Trial");

        Assert.Matches("action=RequestTrial .*ProductSlug=obvora ", requests);
        Assert.Matches("action=RequestTrial .*TrialSlug=obvora-trial", requests);
        Assert.Equal("RequestTrial refused: this service grants no licence keys, seats or trials.", Get<Text>(Security + "/User/Fail/Text").text);
        Assert.False(Find(Security + "/User/Progress").activeSelf);
        // A refused request must not lead on to a key fetch, so the keychain stays empty.
        Assert.DoesNotContain("GetUserKeys", requests);
        Assert.Empty(KeyModel.use.userKeychain);
        Assert.False(SecurityModel.use.applicationIsUnlocked);
    }
}
