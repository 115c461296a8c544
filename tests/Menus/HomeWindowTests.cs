/*
 * Tests the home window: its welcome texts, its session buttons for a signed-in user without
 * session access, its four link buttons opening URLs from a served JSON file, and the exit button
 * requesting quit.
 */
using UnityEngine;
using Xunit;

// J181 the home window in the focus menu's home panel.
public class HomeWindowTests : SettingsTest
{
    /// <summary>
    /// Short alias for the home panel path used throughout the test.
    /// </summary>
    const string H = Home;

    [Fact]
    public void TheHomePanelWelcomesOpensTheServedLinksAndExits()
    {
        if (Isolated()) return;
        // The JSON keys give the URL for each link button pressed below, and the file is served
        // before sign-in.
        WebFile("media.example/home_links.txt", "{\"facebookUrl\":\"http://social.example/obvora\",\"feedbackUrl\":\"http://www.anatomy-viewer.example/tell-us\","
            + "\"supportUrl\":\"http://help.example/obvora\",\"userGuideurl\":\"http://help.example/obvora/guide\"}");
        StartSignedIn();

        Assert.Equal("Welcome to ObvoRa Med", Get<UILabel>(H + "/Title").text);
        Assert.Equal("Access user information and \nlicensing including purchasing", Get<UILabel>(H + "/UserText").text);
        // a version-1 product: the CS new-session button, and no session buttons without session access
        Assert.False(Find(H + "/NewSession").activeSelf);
        // Only the CS new-session button is active, and its collider is disabled.
        Assert.True(Find(H + "/NewSessionCS").activeSelf);
        Assert.False(Get<BoxCollider>(H + "/OpenSession").enabled);
        Assert.False(Get<BoxCollider>(H + "/NewSessionCS").enabled);

        foreach (string b in new[] { "Support", "Guide", "Feedback", "Facebook" }) Press(H + "/" + b);
        // Carriage returns are removed and a newline is required after the URL. Without that, the
        // guide URL, which starts with the support URL, would also match.
        Assert.Contains("OpenURL: http://help.example/obvora\n", log.Replace("\r", ""));
        Assert.Contains("OpenURL: http://help.example/obvora/guide", log);
        Assert.Contains("OpenURL: http://www.anatomy-viewer.example/tell-us", log);
        Assert.Contains("OpenURL: http://social.example/obvora", log);

        Press(H + "/Exit", "frames 3");
        Assert.Contains("Exit clicked", log);
        // Pressing exit logs the click and sets the engine's quit flag within three frames.
        Assert.True(Engine.quitRequested);
    }
}
