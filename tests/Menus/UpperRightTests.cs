/*
 * Builds three window prefabs that rest at 0,425,0 with a 0.3 second TweenPosition, plus a
 * PostInputNotification button per window set to append its name. An UpperRightController clones
 * the windows under the GUI camera. The test clicks the buttons and reads each clone's position
 * and view.
 */
using UnityEngine;
using Xunit;

// J187 the upper-right buttons: the settings and log windows slide in and out, one at a time.
public class UpperRightTests : SettingsTest
{
    const string Cam = "UI Root/Camera";

    void Window(string name, string view)
    {
        Add("Prefabs/" + name, "UIPanel");
        Add("Prefabs/" + name, "TweenPosition", "duration=0.3");
        Add("Prefabs/" + name, view);
        // 0,425,0 is the hidden position; a shown window sits at the origin.
        Run("set Prefabs/" + name + " Transform.localPosition 0,425,0", "prefab Prefabs/" + name + " " + name);
    }

    void UpperRight()
    {
        Window("SettingsWindow", "SettingsView");
        Window("LogWindow", "LogView");
        Window("UserWindow", "UserLoginView");
        // The user window carries both a login and a register view.
        Add("Prefabs/UserWindow", "UserRegisterView");
        foreach (string b in new[] { "User", "Settings", "Log" })
        {
            Add("UI Root/UpperRight/" + b, "BoxCollider");
            Add("UI Root/UpperRight/" + b, "PostInputNotification", "appendMessageWith=" + b);
        }
        Add("UI Root/UpperRight", "UpperRightController", "GuiCamera=#" + Cam, "UserPanelPrefab=#Prefabs/UserWindow",
            "SettingsPanelPrefab=#Prefabs/SettingsWindow", "LogPanelPrefab=#Prefabs/LogWindow");
        Run("frames 1");
    }

    Vector3 At(string window) { return Find(Cam + "/" + window + "(Clone)").transform.localPosition; }

    [Fact]
    public void SettingsAndLogSlideInAndOutOneAtATime()
    {
        if (Isolated()) return;
        Started();
        UpperRight();

        // Half a second outlasts the 0.3 second slide, so the positions read are final.
        Run("send \"UI Root/UpperRight/Settings\" OnClick", "wait 0.5");
        Assert.Equal(Vector3.zero, At("SettingsWindow"));
        Assert.True(Get<SettingsView>(Cam + "/SettingsWindow(Clone)").IsShown());

        // Opening Log sends Settings back up.
        Run("send \"UI Root/UpperRight/Log\" OnClick", "wait 0.5");
        Assert.Equal(new Vector3(0, 425, 0), At("SettingsWindow"));
        Assert.Equal(Vector3.zero, At("LogWindow"));

        // A second Log click toggles its window away.
        Run("send \"UI Root/UpperRight/Log\" OnClick", "wait 0.5");
        Assert.Equal(new Vector3(0, 425, 0), At("LogWindow"));
        Assert.False(Get<LogView>(Cam + "/LogWindow(Clone)").IsShown());

        // the user button hides the others; its own window is made but the code never shows it
        Run("send \"UI Root/UpperRight/Settings\" OnClick", "send \"UI Root/UpperRight/User\" OnClick", "wait 0.5");
        Assert.Equal(new Vector3(0, 425, 0), At("SettingsWindow"));
        Assert.False(Get<UserLoginView>(Cam + "/UserWindow(Clone)").IsShown());
        // Several Settings clicks reuse one clone rather than making more.
        Assert.Single(Find(Cam).GetComponentsInChildren<SettingsView>());
    }
}
