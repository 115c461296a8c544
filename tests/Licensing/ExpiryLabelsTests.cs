/*
 * Checks how key expiry is shown. Label builds a UILabel with a Zenvilin or ZenvilinTrial
 * component whose key was registered some days back and has a limited number of days. Those labels
 * must read the days left, coloured red, yellow or green. The second test sets a hardware key and
 * builds a LocalKeys_GUI with a LocalKeyFeedback row prefab. It then checks the row's title,
 * masked id and red expiry date.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VELLANEX.Security;
using Xunit;

public class ExpiryLabelsTests : WebServiceTest
{
    void Label(string name, string component, int registeredDaysAgo, int limitedDays)
    {
        Run("new Keys/" + name, "add Keys/" + name + " UILabel", "add Keys/" + name + " " + component,
            "set Keys/" + name + " " + component + ".expirationDate #Keys/" + name + ":UILabel");
        // RegisterDateTime takes a string, written here with DateTime.ToString in the current
        // culture.
        CAUserKey key = new CAUserKey { RegisterDateTime = DateTime.Now.AddDays(-registeredDaysAgo).ToString(), LimitedDays = limitedDays };
        // Only two component names are handled, and anything other than Zenvilin goes to
        // ZenvilinTrial.
        if (component == "Zenvilin") Get<Zenvilin>("Keys/" + name).myKey = key;
        else Get<ZenvilinTrial>("Keys/" + name).myKey = key;
    }

    [Fact]
    public void TheDaysLeftLabelsAreColouredByHowSoonTheKeyEnds()
    {
        if (Isolated()) return;
        StartPlayer();
        // Registered 40 days ago with 30 days, the key ended 10 days ago, so it must read expired
        // in red.
        Label("Old", "Zenvilin", 40, 30);
        // Registered 10 days ago with 13 days: 13 - 10 = 3 days left, shown in yellow.
        Label("Soon", "ZenvilinTrial", 10, 13);
        // Registered today with 30 days, all 30 remain, shown in green.
        Label("Fresh", "Zenvilin", 0, 30);
        Run("frames 2");

        Assert.Equal("This key has expired", Get<UILabel>("Keys/Old").text);
        Assert.Equal(Color.red, Get<UILabel>("Keys/Old").color);
        Assert.Equal("This key expires in 3 days", Get<UILabel>("Keys/Soon").text);
        Assert.Equal(Color.yellow, Get<UILabel>("Keys/Soon").color);
        Assert.Equal("This key expires in 30 days", Get<UILabel>("Keys/Fresh").text);
        Assert.Equal(Color.green, Get<UILabel>("Keys/Fresh").color);
    }

    [Fact]
    public void TheMachinesKeyRowsMaskTheIdAndShowTheExpiryInRed()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("frames 1");
        // The expected text below dates this key's expiry three days before today.
        KeyModel.use.SetHardwareKeychain(new List<KeyData> { new KeyData(ExpiredKey("ABCDE-12345", 8)) });
        foreach (string l in new[] { "Title", "Id", "Expiration" }) Run("new Prefabs/LocalKey/" + l, "add Prefabs/LocalKey/" + l + " UILabel");
        Run("add Prefabs/LocalKey UIWidget", "add Prefabs/LocalKey LocalKeyFeedback",
            "set Prefabs/LocalKey LocalKeyFeedback.title #Prefabs/LocalKey/Title:UILabel",
            "set Prefabs/LocalKey LocalKeyFeedback.keyID #Prefabs/LocalKey/Id:UILabel",
            "set Prefabs/LocalKey LocalKeyFeedback.expiration #Prefabs/LocalKey/Expiration:UILabel", "prefab Prefabs/LocalKey LocalKey",
            "new LocalKeys/NoKeys", "add LocalKeys UIWidget", "add LocalKeys LocalKeys_GUI",
            "set LocalKeys LocalKeys_GUI.LocalKeyFeedbackPrefab #Prefabs/LocalKey", "set LocalKeys LocalKeys_GUI.feedback #LocalKeys/NoKeys", "frames 2");

        string row = "LocalKeys/LocalKey(Clone)";
        Assert.Equal("Authorized for Standalone", Get<UILabel>(row + "/Title").text);
        // The part after the dash becomes asterisks of the same length, so ABCDE-12345 reads
        // ABCDE-*****.
        Assert.Equal("ABCDE-*****", Get<UILabel>(row + "/Id").text);
        Assert.Equal("Expired on " + DateTime.Today.AddDays(-3).ToString("MMM d yyyy"), Get<UILabel>(row + "/Expiration").text);
        Assert.Equal(Color.red, Get<UILabel>(row + "/Expiration").color);
        Assert.False(Find("LocalKeys/NoKeys").activeSelf);
    }
}
