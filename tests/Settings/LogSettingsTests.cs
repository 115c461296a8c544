/*
 * Checks the settings log section. Open writes the log file to the path GetLogOutputPath reports,
 * and Copy puts a line naming that file on the clipboard. Copy is then swapped for a Copied label
 * for about five seconds: the waits of 4.5 and then 1 more second fall on either side of that
 * span.
 */
using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J176 open or copy the log from the settings.
public class LogSettingsTests : SettingsTest
{
    const string L = Panel + "/Log";

    [Fact]
    public void OpenLogWritesTheLogFileAndCopyLogShowsItsFeedbackForFiveSeconds()
    {
        if (Isolated()) return;
        StartSignedIn();
        OpenSettings();

        Press(L + "/Open");
        // Open must write the file and report this same path.
        string file = Path.Combine(dataFolder, "config", "VELLANEX", "Program", "Log.txt");
        Assert.Equal(Log.use.GetLogOutputPath(), file);
        Assert.Contains("SplashController - BulkAuthorizationComplete", File.ReadAllText(file));
        // handed to the desktop to open, not run as a program
        Assert.DoesNotContain("Permission denied", log);

        Press(L + "/Copy");
        Assert.Contains("Log written to " + file, GUIUtility.systemCopyBuffer);
        Assert.True(Find(L + "/Copied").activeSelf);
        Assert.False(Find(L + "/Copy").activeSelf);
        Run("wait 4.5");
        Assert.False(Find(L + "/Copy").activeSelf);
        Run("wait 1");
        Assert.True(Find(L + "/Copy").activeSelf);
        Assert.False(Find(L + "/Copied").activeSelf);
        Assert.True(Get<UIButton>(L + "/Copy").isEnabled);
    }
}
