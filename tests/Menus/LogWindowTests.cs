/*
 * Checks that a LogWindow fills its output label with the log, newest entry first and including an
 * entry logged during start-up. It sets the collider's centre half the label's height downward,
 * catches up on entries logged while it was inactive, and copies its text to the clipboard.
 */
using UnityEngine;
using Xunit;

// J182 the log window.
public class LogWindowTests : SettingsTest
{
    const string W = "UI Root/LogWindow";

    [Fact]
    public void TheLogWindowListsTheLogNewestFirstAndCopiesIt()
    {
        if (Isolated()) return;
        Started();
        Add(W + "/Output", "UILabel");
        Add(W + "/Output", "BoxCollider");
        Add(W, "LogWindow", "LogOutput=#" + W + "/Output:UILabel");
        Debug.Log("first line");
        Debug.LogWarning("second line");
        Run("frames 1");

        string shown = Get<UILabel>(W + "/Output").text;
        Assert.Contains("SplashController - BulkAuthorizationComplete", shown);
        // A smaller index sits higher in the label, so the warning logged second must come before
        // the first line.
        Assert.True(shown.IndexOf("second line") < shown.IndexOf("first line"));
        Assert.True(shown.IndexOf("first line") < shown.IndexOf("BulkAuthorizationComplete"));
        Assert.Equal(-Get<UILabel>(W + "/Output").height / 2f, Get<BoxCollider>(W + "/Output").center.y);

        // shown again, it lists what was logged meanwhile
        Run("set \"" + W + "\" GameObject.active false");
        Debug.Log("third line");
        Run("set \"" + W + "\" GameObject.active true", "frames 1");
        Assert.True(Get<UILabel>(W + "/Output").text.IndexOf("third line") < Get<UILabel>(W + "/Output").text.IndexOf("second line"));

        Run("send \"" + W + "\" CopyLogToClipboard");
        Assert.Contains("third line", GUIUtility.systemCopyBuffer);
    }
}
