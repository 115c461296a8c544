/*
 * After the player has started, builds a WebSplash panel with a spinner and its label, listens for
 * LaunchTOC, and sends HandleSpinner. The first test samples mid-fade, expecting alpha strictly
 * between full and zero and nothing posted yet. About four seconds in, it expects alpha 0 and
 * exactly one notification. The second breaks the start-up and expects neither.
 */
using UnityEngine;
using Xunit;

// J3 the web splash: once the start-up has succeeded, SplashSpinner fades its panel out and posts "LaunchTOC".
public class WebSplashTests : StartupScene
{
    void Spinner()
    {
        Run("new WebSplash/Spinner", "add WebSplash UIPanel", "add WebSplash/Spinner UILabel", "add WebSplash/Spinner SplashSpinner",
            "set WebSplash/Spinner SplashSpinner.myLabel #WebSplash/Spinner:UILabel", "frames 1");
    }

    [Fact]
    public void AfterASuccessfulStartTheSplashFadesAndLaunchesTheTOC()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("wait 3");
        Spinner();
        Listener listener = Listen("LaunchTOC");

        Run("send WebSplash/Spinner HandleSpinner", "wait 3");
        Assert.InRange(Get<UIPanel>("WebSplash").alpha, 0.1f, 0.9f);
        Assert.Equal(0, listener.Heard("LaunchTOC"));

        Run("wait 1.1");
        Assert.Equal(0f, Get<UIPanel>("WebSplash").alpha);
        Assert.Equal(1, listener.Heard("LaunchTOC"));
    }

    [Fact]
    public void AFailedStartKeepsTheSplashAndLaunchesNothing()
    {
        if (Isolated()) return;
        StartPlayer();
        // Pointing pathDataFileName at PathData_Missing makes the start-up fail, as the next
        // assertion confirms.
        Run("set Settings ProductManager.pathDataFileName PathData_Missing", "wait 3");
        Assert.False(LaunchSequence.startupIsSuccess);
        Spinner();
        Listener listener = Listen("LaunchTOC");

        Run("send WebSplash/Spinner HandleSpinner", "wait 5");

        Assert.Equal(1f, Get<UIPanel>("WebSplash").alpha);
        Assert.Equal(0, listener.Heard("LaunchTOC"));
    }
}
