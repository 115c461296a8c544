/*
 * Checks returning a floating seat from both key lists. Each click sends ReturnSeat for the held
 * key and shows the service's refusal, and the key stays in the machine's keychain.
 */
using System.Collections.Generic;
using ObvoRa;
using UnityEngine;
using UnityEngine.UI;
using VELLANEX.Security;
using Xunit;

public class ReturnSeatTests : WebServiceTest
{
    const string Refusal = "ReturnSeat refused: this service grants no licence keys, seats or trials.";

    /// <summary>A floating key held by the account and by this machine (activated in an earlier run), now expired.</summary>
    void HeldKey()
    {
        // The activation date and return token make up this machine's copy of the key. Submitting
        // the same ID as the account's key gives the lists a row to show it in.
        var held = new KeyData(ExpiredKey("K-0001", 11)) { activationDateTime = "2020-01-01 10:00:00", returnToken = "token-1" };
        KeyModel.use.SetHardwareKeychain(new List<KeyData> { held });
        KeyModel.use.SubmitUserKeysDataFromAPI(new[] { ExpiredKey("K-0001", 11) });
    }

    [Fact]
    public void ReturningTheSeatFromTheKeyListShowsTheServicesRefusalAndKeepsTheKey()
    {
        if (Isolated()) return;
        StartSignedIn();
        OpenUserPanel();
        HeldKey();
        Run("frames 2");
        string row = UserPanel + "/Keys/List/GeneralUserKey(Clone)";
        // A key held by this machine offers Return as its row's action.
        Assert.Equal("Return", Get<UILabel>(row + "/Action/Label").text);

        Click(row + "/Action");
        Run("wait 1");

        Assert.Matches("action=ReturnSeat .*UserKeyId=K-0001", requests);
        Assert.Equal(Refusal, Get<UILabel>(UserPanel + "/Code/Feedback").text);
        Assert.False(Find(UserPanel + "/Code/Spinner").activeSelf);
        Assert.True(KeyModel.use.HasHardwareKey("K-0001"));
        Assert.False(AuthorizeApplication.use.isAuthorizedForStandalone);
    }

    [Fact]
    public void TheSecurityPanelsKeyListReturnsTheSeatAndShowsTheRefusalWithOK()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        StartAtSecurityPanel();
        SecuritySignIn("ann@school.example", "secret123");
        HeldKey();
        Run("frames 1");

        // The security panel's row is clicked by sending OnPointerClick straight to its Return
        // control, then waiting a second for the reply.
        Run("send " + Security + "/User/Keys/KeyRow(Clone)/Return OnPointerClick", "wait 1");

        Assert.Equal(Refusal, Get<Text>(Dialog + "/Fail/Label").text);
        Assert.Equal("OK", Get<Text>(Dialog + "/Button1/Label").text);
        Assert.True(KeyModel.use.HasHardwareKey("K-0001"));
    }
}
