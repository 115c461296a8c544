using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J172 platform picker, J173 VR stereo settings, J174 zView settings, J175 local licence list: without a VR or zSpace
// licence, on the Linux player.
public class SettingsPanelsTests : SettingsTest
{
    [Fact]
    public void WithoutAStereoLicenceTheStoredVRChoiceFallsBackAndThePanelsShowTheLockedResult()
    {
        if (Isolated()) return;
        // a platform choice kept by an earlier run (ApplicationVariables writes it on Linux to the config folder)
        string stored = Path.Combine(dataFolder, "config", "QuareRa", "CA_HardwarePlatform.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(stored));
        File.WriteAllText(stored, "<?xml version=\"1.0\" encoding=\"utf-8\"?><string>VR</string>");
        StartSignedIn();
        Assert.Contains("Local Platform is VR", log);
        OpenSettings();
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, ApplicationVariables.use.hardwarePlatform);

        // Linux, no VR-capable OpenGL device and no key: the picker hides itself, so its items cannot be clicked
        Assert.False(Find(Panel + "/Platforms").activeSelf);

        // VR: only the description; the effect label follows the slider, but a hidden panel changes no stereo effect
        Assert.True(Find(Panel + "/VR/Discription").activeSelf);
        Assert.False(Find(Panel + "/VR/Controls").activeSelf);
        Run("set \"" + Panel + "/VR/Controls/Slider\" UISlider.value 0.3", "frames 1");
        Assert.Equal("Effect: 30%", Get<UILabel>(Panel + "/VR/Controls/Label").text);
        Assert.Equal(0f, VRController.use.stereoEffect);

        // zView: only the description, and no connection
        Assert.True(Find(Panel + "/zView/Discription").activeSelf);
        Assert.False(Find(Panel + "/zView/UI").activeSelf);
        Assert.False(zViewManager.use.isConnected);

        // the local licence list is for Windows and Mac players (ApplicationVariables.isLocal): Linux hides its item
        Assert.Equal(ApplicationVariables.OSPlatform.Linux, ApplicationVariables.use.osPlatform);
        Assert.False(Find(Panel + "/LocalLic/Item").activeSelf);
    }
}
