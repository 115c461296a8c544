using UnityEngine;
using Xunit;

// J182 the home panel's log window, and the upper-right log window.
public class LogWindowTests : SettingsTest
{
    [Fact]
    public void TheLogWindowListsTheLogNewestFirstAndCopiesIt()
    {
        if (Isolated()) return;
        StartSignedIn();
        Debug.Log("first line");
        Debug.LogWarning("second line");
        // home shown again: it lists what was logged meanwhile
        OpenSettings();
        Press(Dock + "/Home", "wait 1");

        string shown = Get<UILabel>(Home + "/Log/Output").text;
        Assert.Contains("SplashController - BulkAuthorizationComplete", shown);
        Assert.True(shown.IndexOf("second line") < shown.IndexOf("first line"));
        Assert.True(shown.IndexOf("first line") < shown.IndexOf("BulkAuthorizationComplete"));
        Assert.Equal(-Get<UILabel>(Home + "/Log/Output").height / 2f, Get<BoxCollider>(Home + "/Log/Output").center.y);

        Debug.Log("third line");
        Press(Home + "/Log/Copy");
        Assert.Contains("third line", GUIUtility.systemCopyBuffer);
    }
}
