using PelteTo;
using UnityEngine;
using Xunit;

// ApplicationVariable_ForceSettings forces a platform in the Unity editor only; the player (and the stand-in, which is
// not the editor) keeps the platform it detected, even when the component was left in a scene.
public class ForcePlatformTests : PlayerTest
{
    [Fact]
    public void OutsideTheEditorAForcedPlatformIsIgnored()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("new DevSettings",
            "add DevSettings ApplicationVariable_ForceSettings",
            "set DevSettings ApplicationVariable_ForceSettings.hardwarePlatformToSet zSpace",
            "frames 5");

        Assert.False(Application.isEditor);
        Assert.Equal(ApplicationVariables.HardwarePlatform.Desktop, ApplicationVariables.use.hardwarePlatform);
        Assert.False(ObvoRa.ObvoRaSimState.use.isAuthoring);
    }
}
