/*
 * Checks entering a licence key code on the user panel and in the security panel's key field; in
 * both places the service refuses the AssignUserKey request with the same message. The user panel
 * checks for an empty code itself before sending anything, and after the refusal neither panel
 * adds a key or unlocks access.
 */
using ObvoRa;
using PelteTo;
using UnityEngine;
using VELLANEX.Security;
using Xunit;

public class AddKeyTests : WebServiceTest
{
    const string Refusal = "AssignUserKey refused: this service grants no licence keys, seats or trials.";

    [Fact]
    public void AKeyCodeEnteredOnTheUserPanelGetsTheServicesRefusal()
    {
        if (Isolated()) return;
        StartSignedIn();
        OpenUserPanel();
        string code = UserPanel + "/Code";

        // An empty field is caught on the panel, and no request is sent.
        Click(code + "/Submit");
        Run("frames 1");
        Assert.Equal("Enter a valid code", Get<UILabel>(code + "/Feedback").text);

        Type(code + "/Input", "ABCD-1234");
        Click(code + "/Submit");
        Run("wait 1");

        Assert.Matches("action=AssignUserKey .*UserKeyId=ABCD-1234", requests);
        // After the refusal the keys are not fetched again, the feedback turns red and the spinner
        // is hidden.
        Assert.DoesNotContain("GetUserKeys", requests);
        Assert.Equal(Refusal, Get<UILabel>(code + "/Feedback").text);
        Assert.Equal(Color.red, Get<UILabel>(code + "/Feedback").color);
        Assert.False(Find(code + "/Spinner").activeSelf);
        Assert.Empty(KeyModel.use.userKeychain);
        Assert.False(AuthorizeApplication.use.isAuthorizedForStandalone);
        Assert.False(User.use.userCanAccessSessions);
    }

    [Fact]
    public void TheSecurityPanelsKeyFieldShowsTheRefusalToo()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        StartAtSecurityPanel();
        SecuritySignIn("ann@school.example", "secret123");

        Enter("User/Input/Key", "ABCD-1234");
        Press("User/Input/Submit");

        Assert.True(Find(Security + "/User/Fail").activeSelf);
        Assert.Equal(Refusal, Get<UnityEngine.UI.Text>(Security + "/User/Fail/Text").text);
        Assert.Empty(KeyModel.use.userKeychain);
        Assert.False(SecurityModel.use.applicationIsUnlocked);
    }
}
