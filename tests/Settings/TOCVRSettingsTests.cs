using UnityEngine;
using Xunit;

// J178 the course TOC's VR settings (ManageSettings).
public class TOCVRSettingsTests : SettingsTest
{
    const string S = "TOC/Settings";

    /// <summary>The TOC scene's settings: the VR toggle (posting ClickOnVRToggle), the effect slider and the notice
    /// shown where VR cannot run.</summary>
    void TOCSettings()
    {
        Add(S + "/VRToggle", "BoxCollider");
        Add(S + "/VRToggle", "UIToggle");
        Add(S + "/VRToggle", "PostInputNotification", "appendMessageWith=OnVRToggle");
        Add(S + "/Effect", "UISlider");
        Add(S + "/NoVR", "UILabel");
        Run("set \"" + S + "/NoVR\" GameObject.active false");
        Add(S, "ManageSettings", "VRToggle=#" + S + "/VRToggle:UIToggle", "VREffect=#" + S + "/Effect:UISlider", "DisableVRSettings=#" + S + "/NoVR");
        Run("frames 1");
    }

    [Fact]
    public void OffWindowsVRIsOffTheDesktopTOCIsLoadedAndTheSettingsSaySo()
    {
        if (Isolated()) return;
        Started();
        PlayerPrefs.SetInt("ObvoRa_VREnable", 1);
        PlayerPrefs.SetFloat("ObvoRa_VREffect", 0.8f);
        TOCSettings();

        Assert.Contains("Level loaded: TOC_Desktop", log);
        Assert.Equal(0, PlayerPrefs.GetInt("ObvoRa_VREnable"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("ObvoRa_VREffect"));
        Assert.False(ManageSettings.VRSettings.VREnable);

        // the TOC_Desktop scene holds the settings again: no second load; the toggle turns VR on and loads the stereo TOC
        TOCSettings();
        Assert.Equal(1, log.Split("Level loaded: TOC_Desktop").Length - 1);
        Assert.True(Find(S + "/NoVR").activeSelf);
        Assert.False(Get<UIToggle>(S + "/VRToggle").value);
        Run("send \"" + S + "/VRToggle\" OnClick", "frames 1");
        Assert.True(ManageSettings.VRSettings.VREnable);
        Assert.Equal(1, PlayerPrefs.GetInt("ObvoRa_VREnable"));
        Assert.Contains("Level loaded: TOC_zSpace", log);
    }
}
