/*
 * Each test writes session XML files into dataFolder and adds a scene-root component with console
 * commands ("new", "add", then "set" with a file after "@"). It then checks SessionManager's title
 * and save flags and which parts of the Body model are active. The parts are created before the
 * root is added, and each session names them as "Body" plus a tab plus the part.
 */
using System.Collections.Generic;
using System.IO;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J11 the CA scene roots: the empty scene posts its frame list, the intro scene applies the product's intro session
// (a blank one when a session was given at start), the web viewer applies its session for viewing only.
public class SceneRootsTests : StartupScene
{
    /// <summary>
    /// Writes name.xml with sessionName equal to name and one activeObjects entry per shown part.
    /// For example, Session("Intro", "heart") lists only "Body\theart". With no parts, as for
    /// "Blank", the list is empty and nothing is shown.
    /// </summary>
    string Session(string name, params string[] shown)
    {
        string file = Path.Combine(dataFolder, name + ".xml");
        string ids = string.Concat(System.Array.ConvertAll(shown, s => "<string>Body\t" + s + "</string>"));
        File.WriteAllText(file, "<AnatomySession><sessionName>" + name + "</sessionName><currentState><activeObjects>" + ids
            + "</activeObjects></currentState><dataVersion>5</dataVersion></AnatomySession>");
        return file;
    }

    [Fact]
    public void TheEmptySceneHandsOnItsFrameList()
    {
        if (Isolated()) return;
        Started();
        Listener listener = Listen("SetActiveFrameList");
        File.WriteAllText(Path.Combine(dataFolder, "frames.xml"), "<ArrayOfInt><int>3</int><int>7</int></ArrayOfInt>");
        Run("new CA", "add CA CA_EmptySceneRoot", "set CA CA_EmptySceneRoot.frameList @" + Path.Combine(dataFolder, "frames.xml"),
            "frames 2");
        // Before the 0.3 second wait Save As is still off. After it, the listener holds the posted
        // list {3, 7}, and Save As is on while Save is off.
        Assert.False(SessionManager.use.sessionCanBeSavedAs);

        Run("wait 0.3");
        Assert.Equal(new List<int> { 3, 7 }, (List<int>)listener.data["SetActiveFrameList"]);
        Assert.False(SessionManager.use.sessionCanBeSaved);
        Assert.True(SessionManager.use.sessionCanBeSavedAs);
    }

    [Fact]
    public void TheIntroSceneAppliesTheIntroSessionAndTheWebViewerItsOwnForViewing()
    {
        if (Isolated()) return;
        Started();
        Body("heart", "skull");
        // The intro session lists heart only, so skull ends inactive. The session gets the title
        // Intro and only Save As is allowed.
        Run("set Settings ProductManager.introScene @" + Session("Intro", "heart"), "new CA", "add CA CA_IntroSceneRoot", "wait 2");

        Assert.Equal("Intro", SessionManager.use.currentSessionTitle);
        Assert.True(Find("AnatomyRoot/Body/heart").activeSelf);
        Assert.False(Find("AnatomyRoot/Body/skull").activeSelf);
        Assert.False(SessionManager.use.sessionCanBeSaved);
        Assert.True(SessionManager.use.sessionCanBeSavedAs);

        // The mode switch is clicked before the web viewer is added. The viewer still ends with
        // authoring off and Save As off, applying Lesson so skull becomes active.
        Click(ModeSwitch);
        Run("new Web", "add Web CA_WebViewerRoot", "set Web CA_WebViewerRoot.session @" + Session("Lesson", "skull"), "wait 2");

        Assert.False(ObvoRaSimState.use.isAuthoring);
        Assert.Equal("Lesson", SessionManager.use.currentSessionTitle);
        Assert.True(Find("AnatomyRoot/Body/skull").activeSelf);
        Assert.False(SessionManager.use.sessionCanBeSavedAs);
        NoExceptions();
    }

    [Fact]
    public void WithASessionGivenAtStartTheIntroIsBlankAndTheWebViewerWaits()
    {
        if (Isolated()) return;
        Started();
        Body("heart");
        // as CommandLineArgsManager (or UrlArgsManager) leaves it when a session was given
        CommandLineArgsManager.loadingSessionAtStartup = true;
        Run("set Settings ProductManager.introScene @" + Session("Intro", "heart"), "new CA", "add CA CA_IntroSceneRoot",
            "set CA CA_IntroSceneRoot.blankScene @" + Session("Blank"), "wait 2");
        // The blank session replaces the intro, so heart stays inactive. The web viewer then keeps
        // the title Blank instead of applying Lesson.
        Assert.Equal("Blank", SessionManager.use.currentSessionTitle);
        Assert.False(Find("AnatomyRoot/Body/heart").activeSelf);

        Run("new Web", "add Web CA_WebViewerRoot", "set Web CA_WebViewerRoot.session @" + Session("Lesson", "heart"), "wait 2");
        Assert.Equal("Blank", SessionManager.use.currentSessionTitle);
    }
}
