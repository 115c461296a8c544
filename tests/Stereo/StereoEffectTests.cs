using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J201: F5 flips the eyes, F6 or E with the mouse and the slider set the stereo strength, and the eye-setup help.
public class StereoEffectTests : StereoTest
{
    string SettingsFile { get { return PathManager.use.deviceApplicaitonData + "/vrSettings.xml"; } }

    [Fact]
    public void F5FlipsTheEyesAndF6WithTheMouseSetsTheEffect()
    {
        if (Isolated()) return;
        VROn();
        Assert.False(File.Exists(SettingsFile));

        Run("key F5", "frames 1");
        Assert.True(File.Exists(SettingsFile));

        // F6 held (the host presses keys for one frame, so the test holds it) while the mouse moves 200 pixels right: 0.001 a pixel
        Run("mouse 500 500", "frames 1");
        Input.Hold(KeyCode.F6, true);
        Run("frames 1", "mouse 600 500", "frames 1", "mouse 700 500", "frames 1");
        Input.Hold(KeyCode.F6, false);
        Run("mouse 900 500", "frames 2");
        Assert.Equal(0.4f, VRController.use.stereoEffect, 3);
        Assert.Equal(0.4f, Utilities.DeserializeFromFile<VRController.VRSettingsClass>(SettingsFile).effect, 3);
    }

    [Fact]
    public void EWithTheMouseSetsTheEffectThatTheSliderShows()
    {
        if (Isolated()) return;
        VROn();
        Run("new Keys", "add Keys AdjustVR_Keys", "frames 1", "mouse 500 500", "frames 1");
        Input.Hold(KeyCode.E, true);
        Run("mouse 600 500", "frames 1");
        Input.Hold(KeyCode.E, false);
        Run("frames 1");
        // 0.01 per unit of "Mouse X" (a tenth of a pixel): 100 pixels add 0.1
        Assert.Equal(0.04f + 0.1f, Core.Ipd, 3);
        Assert.Equal(0.14f, PlayerPrefs.GetFloat("VREffect"), 3);

        Run("new Slider/Thumb", "new Slider/Right", "add Slider/Right BoxCollider",
            "add Slider UI_HorizontalSlider",
            "set Slider UI_HorizontalSlider.sliderThumb #Slider/Thumb",
            "set Slider UI_HorizontalSlider.rightIcon #Slider/Right",
            "set Slider UI_HorizontalSlider.minPosition 0",
            "set Slider UI_HorizontalSlider.maxPosition 100",
            "add Slider ApplyEffectSliderValue",
            "frames 1");
        Assert.Equal(0.14f, Get<UI_HorizontalSlider>("Slider").GetCurrentPercent(), 3);

        Run("send Slider/Right OnClick", "frames 1");
        Assert.Equal(1f, VRController.use.stereoEffect, 3);
        Assert.Equal(0.2f, Core.Ipd, 3);
    }

    /// <summary>The eye-setup help panel under an NGUI camera, and the flip-eyes and done buttons beside it.</summary>
    void EyeSetup()
    {
        Run("new \"UI Root/Camera\"", "add \"UI Root/Camera\" Camera", "add \"UI Root/Camera\" UICamera",
            "new \"UI Root/Camera/EyeHelp\"", "new \"UI Root/Camera/Buttons/FlipEyes\"", "new \"UI Root/Camera/Buttons/Done\"",
            "add \"UI Root/Camera/EyeHelp\" UIPanel", "set \"UI Root/Camera/EyeHelp\" UIPanel.alpha 0",
            "add \"UI Root/Camera/EyeHelp\" HandleEyes");
        foreach (string button in new[] { "FlipEyes", "Done" })
            Run("add \"UI Root/Camera/Buttons/" + button + "\" BoxCollider",
                "add \"UI Root/Camera/Buttons/" + button + "\" PostInputNotification",
                "set \"UI Root/Camera/Buttons/" + button + "\" PostInputNotification.appendMessageWith " + (button == "Done" ? "DoneWithEyeSetup" : button),
                "set \"UI Root/Camera/Buttons/" + button + "\" Transform.position " + (button == "Done" ? "2,0,10" : "0,0,10"));
        // during the help only the help's own layer takes NGUI events: the done button is on it
        Get<HandleEyes>("UI Root/Camera/EyeHelp").nguiEventMaskDuringHelp = 1 << 6;
        Find("UI Root/Camera/Buttons/Done").layer = 6;
        Run("frames 1");
    }

    [Fact]
    public void FlipEyesClicksFlipWithTheLeftButtonAndShowTheHelpWithTheRight()
    {
        if (Isolated()) return;
        VROn();
        EyeSetup();
        UIPanel panel = Get<UIPanel>("UI Root/Camera/EyeHelp");
        UICamera ui = Get<UICamera>("UI Root/Camera");
        Vector3 done = Get<Camera>("UI Root/Camera").WorldToScreenPoint(new Vector3(2f, 0f, 10f));

        Run("mouse 960 540 0", "frames 3");
        Assert.True(File.Exists(SettingsFile));
        Assert.Equal(0f, panel.alpha);

        Run("mouse 960 540 1", "frames 3");
        Assert.Equal(1f, panel.alpha);
        Assert.Equal(1 << 6, (int)ui.eventReceiverMask);

        Run("mouse " + done.x + " " + done.y + " 0", "frames 3");
        Assert.Equal(0f, panel.alpha);
        Assert.Equal(-1, (int)ui.eventReceiverMask);
    }
}
