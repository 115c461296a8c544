/*
 * Checks four settings panels on a Linux player with no licence key. The platform picker hides
 * itself. A stored VR or zSpace choice falls back to Desktop. The VR and zView panels show only
 * their descriptions, and the local licence list is hidden. Each test builds the panel from named
 * objects with its update component, runs frames and asserts what is visible and what state
 * resulted. Clicks are sent to hidden controls as well, to show they change nothing.
 */
using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J172 platform picker, J173 VR stereo settings, J174 zView settings, J175 local licence list.
public class SettingsPanelsTests : SettingsTest
{
    const string P = "UI Root/Settings/Panels";

    /// <summary>A platform choice kept by an earlier run (ApplicationVariables writes it on Linux to the config folder).</summary>
    void StoredPlatform(string platform)
    {
        // The stored choice is an XML-serialized string in a file under the config folder.
        string stored = Path.Combine(dataFolder, "config", "QuareRa", "CA_HardwarePlatform.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(stored));
        File.WriteAllText(stored, "<?xml version=\"1.0\" encoding=\"utf-8\"?><string>" + platform + "</string>");
    }

    [Fact]
    public void ThePlatformPickerShowsOnlyOnAPCWithAStereoLicence()
    {
        if (Isolated()) return;
        Started();
        foreach (string p in new[] { "Desktop", "VR", "zSpace" })
        {
            Add(P + "/Platforms/" + p + "/Check", "UISprite");
            Add(P + "/Platforms/" + p, "UIButtonMessage", "target=#" + P + "/Platforms", "functionName=SetPlatformTo" + p);
        }
        // Settings_UpdatePlatformsUI gets the three items and their check sprites; its own object
        // is the one it hides.
        Add(P + "/Platforms", "Settings_UpdatePlatformsUI", "desktopItem=#" + P + "/Platforms/Desktop", "vrItem=#" + P + "/Platforms/VR",
            "zSpaceItem=#" + P + "/Platforms/zSpace", "desktopCheck=#" + P + "/Platforms/Desktop/Check:UISprite",
            "vrCheck=#" + P + "/Platforms/VR/Check:UISprite", "zSpaceCheck=#" + P + "/Platforms/zSpace/Check:UISprite");
        Run("frames 1");

        // Linux, no VR-capable OpenGL device and no key: the picker hides itself, so its zSpace item cannot be clicked
        Assert.False(Find(P + "/Platforms").activeSelf);
        // The click on the hidden zSpace item leaves the platform at Desktop.
        Run("send \"" + P + "/Platforms/zSpace\" OnClick", "frames 1");
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, ApplicationVariables.use.hardwarePlatform);
    }

    void VRPanel()
    {
        Add(P + "/VR/Discription", "UILabel");
        Add(P + "/VR/Controls/Slider", "UISlider");
        Add(P + "/VR/Controls/Label", "UILabel");
        Add(P + "/VR/Controls/FlipEyes", "BoxCollider");
        Add(P + "/VR/Controls/FlipEyes", "UIButtonMessage", "target=#" + P + "/VR", "functionName=OnFlipEyes");
        // Settings_UpdateVRUI gets the description label, the controls group it can hide, and the
        // slider with its label.
        Add(P + "/VR", "Settings_UpdateVRUI", "discription=#" + P + "/VR/Discription", "VRUI=#" + P + "/VR/Controls",
            "slider=#" + P + "/VR/Controls/Slider:UISlider", "sliderLabel=#" + P + "/VR/Controls/Label:UILabel");
        // Two frames let the panel apply its visibility before the asserts.
        Run("frames 2");
    }

    [Fact]
    public void WithoutAVRKeyTheStoredVRChoiceFallsBackAndTheVRSettingsShowOnlyTheirDescription()
    {
        if (Isolated()) return;
        StoredPlatform("VR");
        // StartPlayer is used here instead of Started, so the stored VR file is read during
        // start-up.
        StartPlayer();
        Run("frames 1");
        // The stored choice is logged first, and only later replaced by Desktop.
        Assert.Contains("Local Platform is VR", log);
        // The wait lets start-up finish, including the fallback, before the panel is built.
        Run("wait 15");
        VRPanel();

        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, ApplicationVariables.use.hardwarePlatform);
        Assert.True(Find(P + "/VR/Discription").activeSelf);
        Assert.False(Find(P + "/VR/Controls").activeSelf);

        // the effect label follows the slider, but a hidden panel changes no stereo effect
        Run("set \"" + P + "/VR/Controls/Slider\" UISlider.value 0.3", "frames 1");
        // A slider value of 0.3 becomes the label text 30%, the value times 100.
        Assert.Equal("Effect: 30%", Get<UILabel>(P + "/VR/Controls/Label").text);
        // The stereo effect stays at 0 because the controls are hidden.
        Assert.Equal(0f, VRController.use.stereoEffect);
    }

    [Fact]
    public void OnDesktopTheZViewSettingsShowTheirDescriptionAndStayDisconnected()
    {
        if (Isolated()) return;
        Started();
        Add(P + "/zView/Discription", "UILabel");
        Add(P + "/zView/UI/Toggle", "BoxCollider");
        Add(P + "/zView/UI/Toggle", "UI_ToggleEvent");
        Add(P + "/zView/UI/Toggle", "UIButtonMessage", "target=#" + P + "/zView", "functionName=ClickOnToggle");
        Add(P + "/zView/UI/Switch/Thumb", "UISprite");
        Add(P + "/zView/UI/Switch", "BoxCollider");
        Add(P + "/zView/UI/Switch", "UI_Switch", "thumb=#" + P + "/zView/UI/Switch/Thumb", "option2Position=40,0,0");
        Add(P + "/zView/UI/Standard", "UILabel");
        Add(P + "/zView/UI/StandardOnly", "UILabel");
        Add(P + "/zView/UI/Install", "UILabel");
        // Settings_UpdateZViewUI gets the toggle, the mode switch, both standard labels, the
        // description, the UI group and the install warning.
        Add(P + "/zView", "Settings_UpdateZViewUI", "toggle=#" + P + "/zView/UI/Toggle:UI_ToggleEvent", "modeSwitch=#" + P + "/zView/UI/Switch:UI_Switch",
            "standardLabel=#" + P + "/zView/UI/Standard", "standardNoAugmentedLabel=#" + P + "/zView/UI/StandardOnly",
            "discription=#" + P + "/zView/Discription", "zViewUI=#" + P + "/zView/UI", "installWarning=#" + P + "/zView/UI/Install");
        Run("frames 2");

        // On Desktop only the description shows; the UI group and its switch are hidden, and zView
        // is not connected.
        Assert.True(Find(P + "/zView/Discription").activeSelf);
        Assert.False(Find(P + "/zView/UI").activeSelf);
        Assert.False(Find(P + "/zView/UI/Switch").activeSelf);
        Assert.False(zViewManager.use.isConnected);

        // Even a direct ClickOnToggle sent to the panel leaves zView disconnected after half a
        // second.
        Run("send \"" + P + "/zView\" ClickOnToggle", "wait 0.5");
        Assert.False(zViewManager.use.isConnected);
        Assert.True(Find(P + "/zView/Discription").activeSelf);
    }

    [Fact]
    public void TheLocalLicenceListIsForWindowsAndMacPlayers()
    {
        if (Isolated()) return;
        Started();
        Add(P + "/LocalKeys/Item/Keys", "UILabel");
        Add(P + "/LocalKeys/Item/Keys", "NestedExpando");
        // The update component gets the keys label and the list item, which it hides or shows as a
        // whole.
        Add(P + "/LocalKeys", "Settings_UpdateLocalLicUI", "keyFeedback=#" + P + "/LocalKeys/Item/Keys:UILabel", "localKeysListItem=#" + P + "/LocalKeys/Item");
        Run("frames 1");

        // ApplicationVariables.isLocal is PC or OSX: the Linux player hides the item
        Assert.Equal(ApplicationVariables.OSPlatform.Linux, ApplicationVariables.use.osPlatform);
        // On Linux the licence list item is hidden.
        Assert.False(Find(P + "/LocalKeys/Item").activeSelf);
    }
}
