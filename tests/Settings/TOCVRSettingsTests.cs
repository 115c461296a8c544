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
        // the notice says so; the desktop TOC is already loaded: no second load
        Assert.True(Find(S + "/NoVR").activeSelf);
        Assert.Equal(1, log.Split("Level loaded: TOC_Desktop").Length - 1);

        // the effect follows the slider dragged from its left end to three quarters along it
        Vector3 left = Place(Find(S + "/Effect")) - new Vector3(200f, 0f, 0f);
        Drag(left, 300f, 0f);
        Assert.Equal(0.75f, PlayerPrefs.GetFloat("ObvoRa_VREffect"), 2);

        // VR switched on loads the zSpace TOC, which switches it off again here and goes back to the desktop TOC
        Press(S + "/VRToggle", "wait 2");
        Assert.Contains("Level loaded: TOC_zSpace", log);
        Assert.Equal(2, log.Split("Level loaded: TOC_Desktop").Length - 1);
        Assert.Equal(0, PlayerPrefs.GetInt("ObvoRa_VREnable"));
        Assert.False(Get<UIToggle>(S + "/VRToggle").value);
        Assert.Single(Find("Prefabs/TOCSettings").GetComponents<ManageSettings>());
        NoExceptions();
    }
}
