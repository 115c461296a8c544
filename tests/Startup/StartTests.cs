/*
 * These three tests start the Player and, after waits counted in seconds, check three things: the
 * controllers on the tagged root, the splash giving way to the menu, and the page the menu opens
 * on.
 */
using FocusPanelLogic;
using PelteTo;
using UnityEngine;
using Xunit;

public class StartTests : PlayerTest
{
    [Fact]
    public void TheCommonControllersBootOnThePersistentRoot()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("frames 2");

        // The root is found by the tag ControllerRoot. Its name, three components and the start-up
        // log lines are checked.
        GameObject root = GameObject.FindWithTag("ControllerRoot");
        Assert.Equal("_ControllerRoot", root.name);
        Assert.NotNull(root.GetComponent<Log>());
        Assert.NotNull(root.GetComponent<PathManager>());
        Assert.NotNull(root.GetComponent<ObvoRa.AuthorizeApplication>());
        Assert.Contains("Version 4.1.1492 Release", log);
        Assert.Contains("Platform is Linux", log);
        Assert.Contains("User Application data path: " + dataFolder, log);
    }

    [Fact]
    public void TheSplashLoadsTheInitialSceneAndHandsOverToTheMenu()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("wait 3");
        Assert.True(LaunchSequence.initialSceneIsReady);
        Assert.Contains("Level loaded additively: CA_Desktop", log);
        Assert.NotNull(GameObject.Find("Launch"));
        Assert.Equal("Version 4.1.1492", Get<UILabel>("UI Root/Splash/Version").text);

        // Fifteen seconds after start, Launch has been removed and the splash panel is fully
        // transparent. Any recorded exception fails the test, with all of them joined as the
        // message.
        Run("wait 12");

        Assert.Null(GameObject.Find("Launch"));
        Assert.Equal(0f, Get<UIPanel>("UI Root/Splash").alpha);
        Assert.True(Engine.exceptions.Count == 0, string.Join("\n", Engine.exceptions));
    }

    [Fact]
    public void WithNoKeyAndNobodySignedInTheMenuOpensOnTheSignInPage()
    {
        if (Isolated()) return;
        StartPlayer();
        // After fifteen seconds with no key and nobody signed in, the focus menu holds the sign-in
        // panel.
        Run("wait 15");

        Assert.Equal(4, DockUnderline.moveOnStart);
        Assert.NotNull(Find("UI Root/FocusMenu").GetComponentInChildren<LoginUserPanel>());
        Assert.False(User.use.userIsAuthenticated);
    }
}
