/*
 * Checks the settings window that a signed-in user opens from the dock when no platform licence
 * applies. The first test reads the hidden platform section with Desktop toggled, the empty key
 * list and the hidden mode toggles. It then flips the editor-mode toggle and the display controls
 * and checks each effect on the sim state, PlayerPrefs and Screen. The second test stores zSpace
 * as the platform and gives the keychain an expired zSpace key. The platform still resolves to
 * Desktop, and the key appears both in the list and in a feedback row marked expired in red.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ObvoRa;
using PelteTo;
using UnityEngine;
using VELLANEX.Security;
using Xunit;

// J171 the settings window from the dock: editor mode, the platforms and local keys its layout shows, display, mode;
// J32 the machine's key rows.
public class SettingsWindowTests : SettingsTest
{
    const string W = Panel + "/Window";
    const string R = W + "/Root";
    const string D = Panel + "/Display";

    bool Toggled(string path) { return Get<UI_ToggleEvent>(path).isToggled; }

    [Fact]
    public void ASignedInUserWithoutAKeySwitchesEditorModeAndTheDisplayButGetsNoPlatformChoice()
    {
        if (Isolated()) return;
        StartSignedIn();
        OpenSettings();

        // The platform section is hidden, yet its Desktop toggle still reads as on.
        Assert.False(Find(R + "/Platform").activeSelf);
        Assert.True(Toggled(R + "/Platform/Desktop"));
        Assert.Equal(250 + 40, Get<UIWidget>(W).height);
        // With no local keys, the list reads None.
        Assert.Equal("None", Get<UILabel>(R + "/LocalKeys/List").text);
        // no session access: the mode section hides the author and big-UI toggles
        Assert.False(Find(Panel + "/Mode/Author").activeSelf);
        Assert.False(Find(Panel + "/Mode/BigUI").activeSelf);

        // signed in, the editor-mode toggle works: off, and on again
        Assert.True(Get<UIButton>(R + "/EditorMode").isEnabled);
        Assert.True(Toggled(R + "/EditorMode"));
        // Each press flips the toggle: off clears isAuthoring and stores 0 under CA_EditorMode,
        // and the second press turns authoring back on.
        Press(R + "/EditorMode");
        Assert.False(ObvoRaSimState.use.isAuthoring);
        Assert.Equal(0, PlayerPrefs.GetInt("CA_EditorMode"));
        Press(R + "/EditorMode");
        Assert.True(ObvoRaSimState.use.isAuthoring);

        Assert.Equal("Windowed Resolution: 1024x768", Get<UILabel>(D + "/WindowedSize").text);
        Assert.Equal("Fullscreen Resolution: 1920x1080", Get<UILabel>(D + "/FullscreenSize").text);
        // the player opened fullscreen
        Press(D + "/Fullscreen");
        Assert.False(Screen.fullScreen);
        Press(D + "/Fullscreen");
        Assert.True(Screen.fullScreen);
        // Back in fullscreen, the screen takes the 1920 width that the fullscreen label shows.
        Assert.Equal(1920, Screen.width);

        // Forcing fullscreen from an 800x600 window keeps that size as the windowed resolution
        // shown.
        Screen.SetResolution(800, 600, false);
        Press(D + "/ForceFullscreen");
        Assert.True(Screen.fullScreen);
        Assert.Equal("Windowed Resolution: 800x600", Get<UILabel>(D + "/WindowedSize").text);
        // Clicking the windowed-size label sets it back to 1024x768; frames 0 lets the colour be
        // read before later frames move the fade on.
        Press(D + "/WindowedSize", "frames 0");
        // green, fading to white from the click's frame on
        NearColor(Color.green, Get<UILabel>(D + "/WindowedSize").color, 0.05f);
        Assert.Equal("Windowed Resolution: 1024x768", Get<UILabel>(D + "/WindowedSize").text);
        // After 1.5 seconds the fade has ended on white.
        Run("wait 1.5");
        Assert.Equal(Color.white, Get<UILabel>(D + "/WindowedSize").color);
    }

    [Fact]
    public void AStoredZSpaceChoiceAndAnExpiredZSpaceKeyStillGiveDesktopAndTheKeyShowsExpired()
    {
        if (Isolated()) return;
        string stored = Path.Combine(dataFolder, "config", "QuareRa", "CA_HardwarePlatform.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(stored));
        // The stored choice is an XML string; zSpace is logged at start, but without a licence the
        // platform resolves to Desktop.
        File.WriteAllText(stored, "<?xml version=\"1.0\" encoding=\"utf-8\"?><string>zSpace</string>");
        StartSignedIn();
        Assert.Contains("Local Platform is zSpace", log);
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, ApplicationVariables.use.hardwarePlatform);

        // The expired key goes into the hardware keychain before the panel opens, so the panel
        // builds its key rows from it.
        KeyModel.use.SetHardwareKeychain(new List<KeyData> { new KeyData(ExpiredKey("ABCDE-12345",
            KeyTypeIdLookup.use.GetId(KeyTypeIdLookup.KeyTypeName.zSpaceEnabled), "ObvoRa 3D for zSpace")) });
        OpenSettings();

        Assert.False(AuthorizeApplication.use.isAuthorizedForZSpace);
        Assert.False(Find(R + "/Platform").activeSelf);
        Assert.True(Toggled(R + "/Platform/Desktop"));
        // The list line is the key's title followed by a day count, so it is matched only at both
        // ends.
        Assert.StartsWith("ObvoRa 3D for zSpace - ", Get<UILabel>(R + "/LocalKeys/List").text);
        Assert.EndsWith(" Days Left", Get<UILabel>(R + "/LocalKeys/List").text);
        // The fallback is stored as well: CA_HardwarePlatform now reads Desktop.
        Assert.Equal("Desktop", PlayerPrefs.GetString("CA_HardwarePlatform"));

        string row = Panel + "/LocalKeys/LocalKeyFeedback(Clone)";
        Assert.Equal("Authorized for zSpace", Get<UILabel>(row + "/Title").text);
        // The key ID keeps its first group and masks the rest with asterisks.
        Assert.Equal("ABCDE-*****", Get<UILabel>(row + "/KeyID").text);
        // The expiry date is formatted as MMM d yyyy and shown in red as expired, three days
        // before today.
        Assert.Equal("Expired on " + DateTime.Today.AddDays(-3).ToString("MMM d yyyy"), Get<UILabel>(row + "/Expiration").text);
        Assert.Equal(Color.red, Get<UILabel>(row + "/Expiration").color);
        Assert.False(Find(Panel + "/LocalKeys/None").activeSelf);
    }
}
