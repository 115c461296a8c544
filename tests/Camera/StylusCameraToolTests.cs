using PelteTo;
using UnityEngine;
using Xunit;

public class StylusCameraToolTests : AnatomyScene
{
    static FocusCamera cam { get { return PelteTo.FocusCamera.use; } }

    // The zSpace part the stylus tools read: the tracked stylus (where it is in front of the screen, as the tracker
    // reports it) and its pointer, asleep here as nothing tracks; the platform is the zSpace display on Windows.
    void Stylus()
    {
        CAScene();
        Settle();
        Run("new Stylus",
            "add Stylus zSpaceStylus",
            "set Stylus zSpaceStylus.enabled false",
            "new StylusPointer/Laser", "add StylusPointer/Laser MeshRenderer",
            "new StylusPointer/Tip",
            "new StylusPointer/Ring", "add StylusPointer/Ring UISprite",
            "new StylusPointer/TooltipRoot",
            "add StylusPointer StylusPointer",
            "set StylusPointer StylusPointer.enabled false",
            "set StylusPointer StylusPointer.laserbeam #StylusPointer/Laser",
            "set StylusPointer StylusPointer.tip #StylusPointer/Tip",
            "set StylusPointer StylusPointer.screenRing #StylusPointer/Ring:UISprite",
            "set StylusPointer StylusPointer.tooltipRoot #StylusPointer/TooltipRoot",
            "frames 2");
        ApplicationVariables.use.osPlatform = ApplicationVariables.OSPlatform.PC;
        Run("send _ControllerRoot SetPlatformToZSpace");
        // the stylus input registers its buttons' touches (10 to 12) as StylusCustomInput does
        CAButtonType.RegisterPrimaryButtonID(10);
        CAButtonType.RegisterSecondaryButtonID(11);
        CAButtonType.RegisterTertiaryButtonID(12);
    }

    /// <summary>Where the tracker puts the stylus tip, in metres from the display centre.</summary>
    void StylusAt(float x, float y, float z) { Run("set Stylus zSpaceStylus.positionInScreenSpace " + F(x) + "," + F(y) + "," + F(z)); }

    /// <summary>A stylus button pressed on the background, moved (NGUI's drag), and let go, as the stylus input sends them.</summary>
    void StylusPress(int touch, bool press)
    {
        UICamera.currentTouchID = touch;
        Run("send Background OnPress " + press);
    }

    void StylusDrag(int touch)
    {
        UICamera.currentTouchID = touch;
        Run("send Background OnDrag 1,1");
    }

    [Fact]
    public void TheStylusZoomAndPanButtonsBothZoomByItsDepth()
    {
        if (Isolated()) return;
        Stylus();
        StylusAt(0f, 0f, 0.1f);

        StylusPress(10, true);
        Assert.Equal(StylusPointer.State.hidden, StylusPointer.use.state);
        StylusAt(0f, 0f, 0.2f);
        StylusDrag(10);
        // drawing the stylus 10 cm back from the screen draws the camera back by half a unit
        Assert.Equal(5.5f, cam.distance, 3);
        StylusPress(10, false);
        Assert.Equal(StylusPointer.State.unknown, StylusPointer.use.state);

        StylusPress(11, true);
        StylusAt(0.1f, 0.05f, 0.3f);
        StylusDrag(11);
        // the pan button's drag is a copy of the zoom's (as the code has it): depth zooms by its own sensitivity (0.1
        // a metre, the other way), the focus point stays
        Assert.Equal(Vector3.zero, cam.focusPoint);
        Assert.Equal(5.49f, cam.distance, 3);
        StylusPress(11, false);

        // the orbit button hides the pointer and moves nothing
        StylusPress(12, true);
        StylusAt(0.3f, 0.3f, 0.4f);
        StylusDrag(12);
        Assert.Equal(StylusPointer.State.hidden, StylusPointer.use.state);
        Assert.Equal(5.49f, cam.distance, 3);
        Assert.Equal(Quaternion.identity, cam.focusRotation);
    }

    [Fact]
    public void OffTheZSpaceDisplayTheStylusToolsDoNothing()
    {
        if (Isolated()) return;
        Stylus();
        Run("send _ControllerRoot SetPlatformToDesktop");
        StylusAt(0f, 0f, 0.1f);

        StylusPress(10, true);
        StylusAt(0f, 0f, 0.3f);
        StylusDrag(10);
        StylusPress(10, false);

        Assert.Equal(5f, cam.distance, 3);
    }
}
