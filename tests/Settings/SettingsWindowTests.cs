using System;
using System.Collections.Generic;
using System.IO;
using ObvoRa;
using PelteTo;
using UnityEngine;
using VELLANEX.Security;
using Xunit;

// J171 the settings window: editor mode, platform toggles, local keys, copy log, EULA link.
public class SettingsWindowTests : SettingsTest
{
    const string W = "UI Root/Settings";
    const string R = W + "/Root";

    /// <summary>The settings window as its prefab holds it: toggles for editor mode and the three platforms, the local
    /// key list, the copy-log button and its fading feedback, and the layout that sizes the window.</summary>
    void SettingsWindow()
    {
        Add(W, "UIWidget");
        Button(R + "/EditorMode");
        Add(R + "/EditorMode", "UI_ToggleEvent");
        Add(R + "/EditorMode", "SetAllButtonsEnabledState");
        Add(R + "/Platform", "UIWidget", "height=60");
        foreach (string p in new[] { "Desktop", "VR", "zSpace" })
        {
            Add(R + "/Platform/" + p, "UIWidget", "height=20");
            Add(R + "/Platform/" + p, "BoxCollider");
            Add(R + "/Platform/" + p, "UI_ToggleEvent");
        }
        Add(R + "/LocalKeys", "UIWidget", "height=40");
        Add(R + "/LocalKeys/List", "UILabel");
        Button(R + "/CopyLog");
        Add(R + "/LogCopied", "UILabel");
        Add(R + "/LogCopied", "TweenAlpha");
        Add(W, "SettingsWindow", "EditorModeToggle=#" + R + "/EditorMode:UI_ToggleEvent",
            "PlatformDesktopToggle=#" + R + "/Platform/Desktop:UI_ToggleEvent", "PlatformVRToggle=#" + R + "/Platform/VR:UI_ToggleEvent",
            "PlatformZSpaceToggle=#" + R + "/Platform/zSpace:UI_ToggleEvent", "LocalKeysRootGO=#" + R + "/LocalKeys",
            "LocalKeysListLabel=#" + R + "/LocalKeys/List:UILabel", "logButton=#" + R + "/CopyLog", "logFeedback=#" + R + "/LogCopied");
        Add(W, "SettingsWindowLayout", "SettingsWindowGO=#" + W, "DynamicallyUpdatedRootGO=#" + R, "PlatformSection=#" + R + "/Platform",
            "PlatformDesktop=#" + R + "/Platform/Desktop", "PlatformVR=#" + R + "/Platform/VR", "PlatformZSpace=#" + R + "/Platform/zSpace",
            "LocalKeysSection=#" + R + "/LocalKeys");
        Run("frames 2");
    }

    bool Toggled(string path) { return Get<UI_ToggleEvent>(path).isToggled; }

    [Fact]
    public void WithoutAKeyTheWindowOffersNoPlatformAndNoEditorModeAndCopiesTheLog()
    {
        if (Isolated()) return;
        Started();
        SettingsWindow();

        Assert.False(Find(R + "/Platform").activeSelf);
        Assert.True(Toggled(R + "/Platform/Desktop"));
        Assert.Equal(250 + 40, Get<UIWidget>(W).height);
        Assert.Equal("None", Get<UILabel>(R + "/LocalKeys/List").text);
        Assert.False(Toggled(R + "/EditorMode"));
        Assert.False(Get<UIButton>(R + "/EditorMode").isEnabled);
        Assert.False(ObvoRaSimState.use.isAuthoring);

        // the zSpace toggle is in the hidden section: a click cannot reach it
        Run("send \"" + R + "/Platform/zSpace\" OnClick", "frames 1");
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, ApplicationVariables.use.hardwarePlatform);
        Assert.False(Toggled(R + "/Platform/zSpace"));

        Run("send \"" + W + "\" CopyLogToClipboard", "frames 1");
        Assert.Contains("SettingsWindowLayout - UpdateLayout", GUIUtility.systemCopyBuffer);
        Assert.False(Find(R + "/CopyLog").activeSelf);
        Run("send \"" + W + "\" LogFeedbackComplete");
        Assert.True(Find(R + "/CopyLog").activeSelf);

        Run("send \"" + W + "\" PopUpTerms");
        Assert.Contains("OpenURL: http://play.vendor.example/EULA.pdf", log);
    }

    [Fact]
    public void AStoredZSpaceChoiceAndAnExpiredZSpaceKeyStillGiveDesktop()
    {
        if (Isolated()) return;
        string stored = Path.Combine(dataFolder, "config", "QuareRa", "CA_HardwarePlatform.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(stored));
        File.WriteAllText(stored, "<?xml version=\"1.0\" encoding=\"utf-8\"?><string>zSpace</string>");
        StartPlayer();
        Run("frames 1");
        Assert.Contains("Local Platform is zSpace", log);
        Run("wait 15");
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, ApplicationVariables.use.hardwarePlatform);

        KeyModel.use.SetHardwareKeychain(new List<KeyData> { new KeyData {
            keyTypeId = KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled), keyTypeName = "ObvoRa 3D for zSpace",
            hasExpirationDate = true, expirationDateTime = DateTime.Today.AddDays(-3) } });
        SettingsWindow();

        Assert.False(AuthorizeApplication.use.isAuthorizedForZSpace);
        Assert.False(Find(R + "/Platform").activeSelf);
        Assert.True(Toggled(R + "/Platform/Desktop"));
        Assert.StartsWith("ObvoRa 3D for zSpace - ", Get<UILabel>(R + "/LocalKeys/List").text);
        Assert.EndsWith(" Days Left", Get<UILabel>(R + "/LocalKeys/List").text);
        Assert.Equal("Desktop", PlayerPrefs.GetString("CA_HardwarePlatform"));
    }

    [Fact]
    public void TheDisplaySectionShowsTheSizesAndSwitchesFullscreenTheModeSectionHidesAuthorWithoutSessions()
    {
        if (Isolated()) return;
        Started();
        const string D = W + "/Display";
        Add(D + "/ForceFullscreen", "BoxCollider");
        Add(D + "/ForceFullscreen", "UI_ToggleEvent");
        Add(D + "/Windowed", "UILabel");
        Add(D + "/Fullscreen", "UILabel");
        Add(D, "Settings_UpdateDisplayUI", "forceFullscreenToggle=#" + D + "/ForceFullscreen:UI_ToggleEvent",
            "windowedResLbl=#" + D + "/Windowed:UILabel", "fullscreenResLbl=#" + D + "/Fullscreen:UILabel");
        const string M = W + "/Mode";
        Add(M + "/Author", "BoxCollider");
        Add(M + "/Author", "UI_ToggleEvent");
        Add(M + "/BigUI", "BoxCollider");
        Add(M + "/BigUI", "UI_ToggleEvent");
        Add(M, "Settings_UpdateApplicationMode", "authorToggle=#" + M + "/Author:UI_ToggleEvent", "bigUIToggle=#" + M + "/BigUI:UI_ToggleEvent");
        Run("frames 1");

        Assert.Equal("Windowed Resolution: 1024x768", Get<UILabel>(D + "/Windowed").text);
        Assert.Equal("Fullscreen Resolution: 1920x1080", Get<UILabel>(D + "/Fullscreen").text);
        Assert.True(Find(D + "/ForceFullscreen").activeSelf);
        Assert.False(Find(M + "/Author").activeSelf);
        Assert.False(Find(M + "/BigUI").activeSelf);

        // the player opened fullscreen
        Run("send \"" + D + "\" ClickFullscreenToggle", "frames 1");
        Assert.False(Screen.fullScreen);
        Run("send \"" + D + "\" ClickFullscreenToggle", "frames 1");
        Assert.True(Screen.fullScreen);
        Assert.Equal(1920, Screen.width);

        Screen.SetResolution(800, 600, false);
        Run("send \"" + D + "\" ToggleForceFullscreen", "frames 1");
        Assert.True(Screen.fullScreen);
        Assert.Equal("Windowed Resolution: 800x600", Get<UILabel>(D + "/Windowed").text);
        Run("send \"" + D + "\" ResetWindowSize");
        Assert.Equal(Color.green, Get<UILabel>(D + "/Windowed").color);
        Assert.Equal("Windowed Resolution: 1024x768", Get<UILabel>(D + "/Windowed").text);
        Run("wait 1.5");
        Assert.Equal(Color.white, Get<UILabel>(D + "/Windowed").color);
    }
}
