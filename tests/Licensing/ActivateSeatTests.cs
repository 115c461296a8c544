/*
 * Checks seat activation from the uGUI key list. BuildKeyList assembles a row prefab, the list and
 * the seat controller by host commands, then feeds one expired key so that one row appears. With a
 * device id written, clicking that row's Activate button sends ActivateSeat with the key and
 * device ids and shows the service's refusal. With no device id, it stops at the refused
 * InitMachine and sends no ActivateSeat. Neither case leaves a hardware key.
 */
using ObvoRa;
using UnityEngine;
using UnityEngine.UI;
using VELLANEX.Security;
using Xunit;

public class ActivateSeatTests : WebServiceTest
{
    /// <summary>The uGUI key list of the user's keys with its row prefab, and the seat controller with its dialog.</summary>
    void BuildKeyList()
    {
        // Each label child gets a Text component, which the "set" commands below wire into the
        // row's KeyView_ListItem fields by path and component type.
        foreach (string t in new[] { "Type", "Expires", "Days", "Id" }) Run("new Prefabs/KeyRow/" + t, "add Prefabs/KeyRow/" + t + " Text");
        foreach (string b in new[] { "Return", "Activate" }) Run("new Prefabs/KeyRow/" + b, "add Prefabs/KeyRow/" + b + " Button");
        // The row becomes a prefab only after all its fields are set, so every clone the list
        // makes carries the wiring.
        Run("add Prefabs/KeyRow KeyView_ListItem",
            "set Prefabs/KeyRow KeyView_ListItem.keyTypeNameLabel #Prefabs/KeyRow/Type:Text",
            "set Prefabs/KeyRow KeyView_ListItem.expiresLabel #Prefabs/KeyRow/Expires:Text",
            "set Prefabs/KeyRow KeyView_ListItem.daysLeftLabel #Prefabs/KeyRow/Days:Text",
            "set Prefabs/KeyRow KeyView_ListItem.idLabel #Prefabs/KeyRow/Id:Text",
            "set Prefabs/KeyRow KeyView_ListItem.returnButton #Prefabs/KeyRow/Return:Button",
            "set Prefabs/KeyRow KeyView_ListItem.activateButton #Prefabs/KeyRow/Activate:Button",
            "prefab Prefabs/KeyRow KeyRow",
            "new UserKeys/Empty", "add UserKeys KeyView_KeyList", "set UserKeys KeyView_KeyList.emptyListFeedback #UserKeys/Empty",
            "set UserKeys KeyView_KeyList.prefab #Prefabs/KeyRow:KeyView_ListItem",
            "new KeyControllers", "add KeyControllers KeyController_ActivateSeat",
            "set KeyControllers KeyController_ActivateSeat.dialogPrefab #Prefabs/ServiceDialog:APIView_ServiceDialog", "frames 1");
        // One expired key gives the list a single KeyRow(Clone), which the tests address by that
        // name.
        KeyModel.use.SubmitUserKeysDataFromAPI(new[] { ExpiredKey("K-0001", 11) });
        Run("frames 1");
    }

    [Fact]
    public void ActivatingAListedKeyOnAKnownDeviceShowsTheServicesRefusal()
    {
        if (Isolated()) return;
        // The device id is written before the start, so ActivateSeat carries DeviceId=device-1.
        WriteDeviceID();
        StartSignedIn();
        BuildKeyList();
        Assert.Equal("K-0001", Get<Text>("UserKeys/KeyRow(Clone)/Id").text);

        Run("send UserKeys/KeyRow(Clone)/Activate OnPointerClick", "wait 1");

        Assert.Matches("action=ActivateSeat .*UserKeyId=K-0001", requests);
        Assert.Matches("action=ActivateSeat .*DeviceId=device-1", requests);
        Assert.Equal("ActivateSeat refused: this service grants no licence keys, seats or trials.", Get<Text>(Dialog + "/Fail/Label").text);
        Assert.Equal("OK", Get<Text>(Dialog + "/Button1/Label").text);
        Assert.Empty(KeyModel.use.hardwareKeychain);
        // After the refusal, the Activate button stays active for another try.
        Assert.True(Find("UserKeys/KeyRow(Clone)/Activate").activeSelf);
        Assert.False(AuthorizeApplication.use.isAuthorizedForStandalone);
    }

    [Fact]
    public void WithoutADeviceIdTheActivationStopsAtTheRefusedInitialisation()
    {
        if (Isolated()) return;
        StartSignedIn();
        BuildKeyList();

        Run("send UserKeys/KeyRow(Clone)/Activate OnPointerClick", "wait 1");

        Assert.DoesNotContain("ActivateSeat", requests);
        // The refusal dialog is DialogManager's second child. After Cancel and a 4-second wait,
        // only one child remains.
        Transform dialog = Find("DialogManager").transform.GetChild(1);
        Assert.Equal("InitMachine refused: this service registers no devices.", dialog.Find("Fail/Label").GetComponent<Text>().text);
        Assert.Equal("Cancel", dialog.Find("Button2/Label").GetComponent<Text>().text);
        dialog.Find("Button2").GetComponent<Button>().OnPointerClick(null);
        Run("wait 4");
        Assert.Equal(1, Find("DialogManager").transform.childCount);
        Assert.Empty(KeyModel.use.hardwareKeychain);
    }
}
