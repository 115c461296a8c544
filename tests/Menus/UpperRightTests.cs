using UnityEngine;
using Xunit;

// J187 the upper-right buttons: the settings and log windows slide in and out, one at a time.
public class UpperRightTests : SettingsTest
{
    const string Cam = "UI Root/Camera";

    Vector3 At(string window) { return Find(Cam + "/" + window + "(Clone)").transform.localPosition; }

    [Fact]
    public void SettingsAndLogSlideInAndOutOneAtATime()
    {
        if (Isolated()) return;
        Started();

        Press("UI Root/UpperRight/Settings", "wait 0.5");
        Assert.Equal(Vector3.zero, At("SettingsWindow"));
        Assert.True(Get<SettingsView>(Cam + "/SettingsWindow(Clone)").IsShown());

        Press("UI Root/UpperRight/Log", "wait 0.5");
        Assert.Equal(new Vector3(0, 425, 0), At("SettingsWindow"));
        Assert.Equal(Vector3.zero, At("LogWindow"));
        Assert.Contains("SplashController - BulkAuthorizationComplete", Get<UILabel>(Cam + "/LogWindow(Clone)/Output").text);

        Press("UI Root/UpperRight/Log", "wait 0.5");
        Assert.Equal(new Vector3(0, 425, 0), At("LogWindow"));
        Assert.False(Get<LogView>(Cam + "/LogWindow(Clone)").IsShown());

        // the user button hides the others; its own window is made but the code never shows it
        Press("UI Root/UpperRight/Settings");
        Press("UI Root/UpperRight/User", "wait 0.5");
        Assert.Equal(new Vector3(0, 425, 0), At("SettingsWindow"));
        Assert.False(Get<UserLoginView>(Cam + "/UserWindow(Clone)").IsShown());
        Assert.Single(Find(Cam).GetComponentsInChildren<SettingsView>());
    }
}
