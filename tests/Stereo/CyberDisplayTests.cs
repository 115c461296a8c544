using PelteTo;
using UnityEngine;
using Xunit;

// J205: CyberDisplay, started with the common controllers, tells stereo from its zSpace core (none is ever handed to it).
public class CyberDisplayTests : StereoTest
{
    [Fact]
    public void TheCommonControllersStartItAndItReportsStereoOnlyFromItsCore()
    {
        if (Isolated()) return;
        GraphicsCanDoStereo();
        Scene();
        Run("new Controllers", "add Controllers PelteTo.LoadCommonControllers", "frames 2");
        VRController.use.enableStereoscopic = true;
        Run("frames 1");

        CyberDisplay display = Find("_ControllerRoot").GetComponent<CyberDisplay>();
        Assert.Same(display, CyberDisplay.use);
        Assert.False(display.isVR);

        display.zsCore = Core;
        Assert.True(display.isVR);
        Core.SetStereoEnabled(false);
        Assert.False(display.isVR);
    }
}
