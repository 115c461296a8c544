/*
 * Checks that returning a floating seat is refused from both places a return can start: a key row
 * in the user panel and the seat controller's dialog. Each test seeds an expired key that is held
 * both locally and by the account, and then triggers the return. It expects the service's refusal
 * text and the key still in the hardware keychain. The key-row test also expects the spinner
 * hidden and standalone authorisation still off.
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
    KeyData HeldKey()
    {
        // The same expired key, of type 23, is seeded twice. The local copy carries an activation
        // time and a return token, and the account copy comes from the API. The first test expects
        // a key seeded this way to show a row labelled Return.
        var held = new KeyData(ExpiredKey("K-0001", 23)) { activationDateTime = "2020-01-01 10:00:00", returnToken = "token-1" };
        KeyModel.use.SetHardwareKeychain(new List<KeyData> { held });
        KeyModel.use.SubmitUserKeysDataFromAPI(new[] { ExpiredKey("K-0001", 23) });
        return held;
    }

    [Fact]
    public void ReturningTheSeatFromTheKeyListShowsTheServicesRefusalAndKeepsTheKey()
    {
        if (Isolated()) return;
        StartSignedIn();
        OpenUserPanel();
        HeldKey();
        Run("frames 2");
        // Unity names an instantiated copy with "(Clone)", so this is the row built for the seeded
        // key. The path is quoted in commands because it contains spaces.
        string row = UserPanel + "/Keys/List/GeneralUserKey(Clone)";
        Assert.Equal("Return", Get<UILabel>(row + "/Action/Label").text);

        Run("send \"" + row + "/Action\" OnClick", "wait 1");

        Assert.Matches("action=ReturnSeat .*UserKeyId=K-0001", requests);
        Assert.Equal(Refusal, Get<UILabel>(UserPanel + "/Code/Feedback").text);
        Assert.False(Find(UserPanel + "/Code/Spinner").activeSelf);
        Assert.True(KeyModel.use.HasHardwareKey("K-0001"));
        Assert.False(AuthorizeApplication.use.isAuthorizedForStandalone);
    }

    [Fact]
    public void TheSeatControllersDialogShowsTheRefusalWithOK()
    {
        if (Isolated()) return;
        StartSignedIn();
        Run("new KeyControllers", "add KeyControllers KeyController_ReturnSeat",
            "set KeyControllers KeyController_ReturnSeat.dialogPrefab #Prefabs/ServiceDialog:APIView_ServiceDialog", "frames 1");

        // Called directly with the seeded key rather than through a click, after the controller's
        // dialog prefab has been set.
        KeyController_ReturnSeat.use.ClickReturnSeat(HeldKey());
        Run("wait 1");

        // Reads DialogManager's child at index 1, not 0, as the dialog this return opened.
        Transform dialog = Find("DialogManager").transform.GetChild(1);
        Assert.Equal(Refusal, dialog.Find("Fail/Label").GetComponent<Text>().text);
        Assert.Equal("OK", dialog.Find("Button1/Label").GetComponent<Text>().text);
        Assert.True(KeyModel.use.HasHardwareKey("K-0001"));
    }
}
