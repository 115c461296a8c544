using PelteTo;
using UnityEngine;
using Xunit;

// J16 window and fullscreen: the start scene's ForceFullscreen opens the player fullscreen at the largest resolution;
// the tool bar's FullscreenToggle (click, or Esc while fullscreen) switches between fullscreen and the window, with its
// icon and tooltip following. In the window the controls at the screen's edges and the author tools stay on it.
public class FullscreenTests : StartupScene
{
    const string Toggle = "UI Root/Toolbar/Fullscreen";

    string Icon { get { return Get<UIButton>("UI Root/Toolbar/Fullscreen").normalSprite; } }
    string Tooltip { get { return Get<UILabel>("UI Root/Toolbar/Fullscreen/Tooltip").text; } }

    [Fact]
    public void ThePlayerOpensFullscreenAndTheToggleSwitchesToTheWindowAndBack()
    {
        if (Isolated()) return;
        Started();
        Assert.True(Screen.fullScreen);
        Assert.Equal(1920, Screen.width);

        Click(Toggle);
        Assert.False(Screen.fullScreen);
        Assert.Equal(1024, Screen.width);
        Assert.Equal(768, Screen.height);
        Assert.Equal("Icon_Fullscreen", Icon);
        Assert.Equal("Full screen", Tooltip);

        Click(Toggle);
        Assert.True(Screen.fullScreen);
        Assert.Equal("Icon_Windowed", Icon);
        Assert.Equal("Exit full screen", Tooltip);

        Run("key Escape", "frames 1");
        Assert.False(Screen.fullScreen);
        Assert.Equal("Icon_Fullscreen", Icon);
        Run("key Escape", "frames 1");
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void InTheWindowTheControlsAtTheEdgesAndTheAuthorToolsAreOnTheScreen()
    {
        if (Isolated()) return;
        Started();
        Run("key Escape", "frames 2");
        Assert.Equal(1024, Screen.width);

        ClickOnScreen("UI Root/UpperRight/Log");
        Run("wait 1");
        Assert.True(Exists("UI Root/Camera/LogWindow(Clone)"));
        ClickOnScreen(ModeSwitch);
        Run("wait 2");
        ClickOnScreen(Tools + "Orbit");
        Assert.Equal("Orbit", UI_RadioButton.GetToggledButtonName("ActionPanel"));
        int slides = PresenterController.use.GetAllSlideData().Count;
        ClickOnScreen("UI Root/Slides/Add");
        Assert.Equal(slides + 1, PresenterController.use.GetAllSlideData().Count);
    }

    void ClickOnScreen(string path)
    {
        Vector3 at = Place(Find(path));
        Assert.True(at.x > 0 && at.x < Screen.width && at.y > 0 && at.y < Screen.height, path + " is off the screen at " + at);
        Click(path);
    }

    [Fact]
    public void TheWindowComesBackAtTheSizeItHadAndTheSizesAreKept()
    {
        if (Isolated()) return;
        Started();
        // the user made the window smaller
        Screen.SetResolution(1280, 720, false);

        Click(Toggle);
        Assert.Equal(1920, Screen.width);
        Click(Toggle);
        Assert.Equal(1280, Screen.width);
        Assert.Equal(720, Screen.height);

        var kept = Utilities.Deserialize<DisplayManager.DisplaySettingsClass>(PlayerPrefs.GetString("CA_DisplaySettings"));
        Assert.Equal(1280, kept.lastWindowedWidth);
        Assert.Equal(1920, kept.fullscreenWidth);
    }
}
