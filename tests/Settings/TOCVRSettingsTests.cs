using UnityEngine;
using Xunit;

// J178 the TOC's VR settings (ManageSettings).
public class TOCVRSettingsTests : SettingsTest
{
    const string S = "UI Root/Content/TOCSettings(Clone)";

    [Fact]
    public void OffWindowsVRIsOffAndTheSettingsSaySo()
    {
        if (Isolated()) return;
        // VR chosen in an earlier run
        PlayerPrefs.SetInt("ObvoRa_VREnable", 1);
        PlayerPrefs.SetFloat("ObvoRa_VREffect", 0.8f);
        host.StartLevel("TOC_Desktop");
        Run("wait 1");
        Press("UI Root/Tabs/Settings", "frames 2");

        Assert.Equal(0, PlayerPrefs.GetInt("ObvoRa_VREnable"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("ObvoRa_VREffect"));
        Assert.False(ManageSettings.VRSettings.VREnable);
        Assert.False(Get<UIToggle>(S + "/VRToggle").value);
        Assert.Equal(0f, Get<UISlider>(S + "/Effect").value);
        // the notice covers the VR settings; the desktop TOC is already loaded: no second load
        Assert.True(Find(S + "/NoVR").activeSelf);
        Assert.Equal(1, log.Split("Level loaded: TOC_Desktop").Length - 1);
    }
}
