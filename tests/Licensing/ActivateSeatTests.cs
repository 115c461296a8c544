/*
 * Checks activating a listed licence key from the security panel's key row against a service that
 * refuses every licence grant. ListAKey registers and signs in an account, then gives the key
 * model one expired key so that a row with an Activate control exists. With a device ID on file,
 * the click sends ActivateSeat with the key and the device. With an empty ID, the activation first
 * tries device initialisation and stops at its refusal.
 */
using ObvoRa;
using UnityEngine;
using UnityEngine.UI;
using VELLANEX.Security;
using Xunit;

public class ActivateSeatTests : WebServiceTest
{
    const string Row = Security + "/User/Keys/KeyRow(Clone)";

    /// <summary>The security panel signed in, listing a key of the account (expired: the service gives none).</summary>
    void ListAKey()
    {
        RegisterAccount("ann@school.example", "secret123");
        StartPlayer();
        Run("frames 2");
        SecuritySignIn("ann@school.example", "secret123");
        KeyModel.use.SubmitUserKeysDataFromAPI(new[] { ExpiredKey("K-0001", 11) });
        Run("frames 1");
    }

    [Fact]
    public void ActivatingAListedKeyOnAKnownDeviceShowsTheServicesRefusal()
    {
        if (Isolated()) return;
        WriteDeviceID();
        ListAKey();
        Assert.Equal("K-0001", Get<Text>(Row + "/Id").text);

        // The click goes straight to the row's control as a pointer event, and the one-second wait
        // lets the request answer and the dialog open.
        Run("send " + Row + "/Activate OnPointerClick", "wait 1");

        Assert.Matches("action=ActivateSeat .*UserKeyId=K-0001", requests);
        Assert.Matches("action=ActivateSeat .*DeviceId=device-1", requests);
        Assert.Equal("ActivateSeat refused: this service grants no licence keys, seats or trials.", Get<Text>(Dialog + "/Fail/Label").text);
        Assert.Equal("OK", Get<Text>(Dialog + "/Button1/Label").text);
        // After the refusal nothing changes: no hardware key is added, the Activate button stays,
        // and the application is not authorised.
        Assert.Empty(KeyModel.use.hardwareKeychain);
        Assert.True(Find(Row + "/Activate").activeSelf);
        Assert.False(AuthorizeApplication.use.isAuthorizedForStandalone);
    }

    [Fact]
    public void WithoutADeviceIdTheActivationStopsAtTheRefusedInitialisation()
    {
        if (Isolated()) return;
        // an earlier run left the device ID empty
        WriteDeviceID("");
        ListAKey();

        Run("send " + Row + "/Activate OnPointerClick", "wait 1");

        Assert.DoesNotContain("ActivateSeat", requests);
        Assert.Equal("InitMachine refused: this service registers no devices.", Get<Text>(Dialog + "/Fail/Label").text);
        Assert.Equal("Cancel", Get<Text>(Dialog + "/Button2/Label").text);
        // Cancel closes the dialog, and the four-second wait lets it leave the DialogManager.
        Run("send " + Dialog + "/Button2 OnPointerClick", "wait 4");
        Assert.Equal(0, Find("DialogManager").transform.childCount);
        Assert.Empty(KeyModel.use.hardwareKeychain);
    }
}
