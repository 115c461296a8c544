using PelteTo;
using UnityEngine;
using Xunit;

// J13 a session from the web page's URL: the start scene's UrlArgsManager asks the page for its URL, downloads the
// session named by "?session=" and applies it after the splash; off the web it removes itself.
public class UrlArgsTests : StartupScene
{
    [Fact]
    public void TheSessionInThePageURLIsDownloadedAndAppliedAfterTheSplash()
    {
        if (Isolated()) return;
        Web();
        var lesson = new CASession { SessionName = "Arm", Content = "<AnatomySession><sessionName>Arm</sessionName><currentState>"
            + "<activeObjects><string>Body\tarm</string></activeObjects></currentState><dataVersion>5</dataVersion></AnatomySession>" };
        WebFile("sessions.example/public/root/arm.casession", CASession.SerializeCASessionToString(lesson));
        StartPlayer();
        // the stand-in player is Linux: the test names the web player the code checks for, awake before the first frame
        Run("frames 0");
        ApplicationVariables.use.osPlatform = ApplicationVariables.OSPlatform.Web;
        Run("frames 1");
        Body("arm", "leg");
        Assert.Contains("ExternalCall: GetURLInfo", log);

        // the page's answer
        Run("send UrlArgs SetRequestParameters \"?session=http://sessions.example/public/root/arm.casession&lang=en\"", "wait 3");
        Assert.Contains("Found public session in url: http://sessions.example/public/root/arm.casession", log);
        Assert.Contains("Done downloading public session", log);
        Assert.NotEqual("Arm", SessionManager.use.currentSessionTitle);

        Run("wait 14");
        Assert.Equal("Arm", SessionManager.use.currentSessionTitle);
        Assert.True(Find("AnatomyRoot/Body/arm").activeSelf);
        Assert.False(Find("AnatomyRoot/Body/leg").activeSelf);
        Assert.True(SessionManager.use.sessionCanBeSavedAs);
        NoExceptions();
    }

    [Fact]
    public void OffTheWebTheManagerRemovesItself()
    {
        if (Isolated()) return;
        Started();

        Assert.Null(Find("UrlArgs").GetComponent<ObvoRa.UrlArgsManager>());
        Assert.DoesNotContain("ExternalCall", log);
    }
}
