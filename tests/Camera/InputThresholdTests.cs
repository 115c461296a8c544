using PelteTo;
using UnityEngine;
using Xunit;

public class InputThresholdTests : AnatomyScene
{
    [Fact]
    public void RaisedThresholdsLetAShakyClickCountAndKeepASmallMoveFromDragging()
    {
        if (Isolated()) return;
        Controllers();
        FocusCamera();
        Background();
        Tool("Orbit", true);
        Tool("Pan");
        Run("set ActionPanel Transform.position 0,0,0",
            "set ActionPanel/Pan Transform.localPosition 0,-2,0",
            "new CameraTools/Orbit",
            "add CameraTools/Orbit FCam_MouseOrbit",
            "set CameraTools/Orbit FCam_MouseOrbit.alternateButton secondary",
            "frames 40");
        Vector3 pan = Screen("ActionPanel/Pan");

        // a click that wanders 30 pixels is a drag, not a click
        Drag(pan, 30f, 0f);
        Assert.False(UI_RadioButton.GetButtonState("Pan"));

        InputThesholds.use.SetMouseClickThreshold(50f);
        InputThesholds.use.SetMouseDragThreshold(50f);
        Assert.Equal(50f, Get<UICamera>(Cam).mouseClickThreshold);

        Drag(pan, 30f, 0f);
        Assert.True(UI_RadioButton.GetButtonState("Pan"));

        // with the orbit tool a 30-pixel move on the background no longer drags; a longer one does
        Run("send ActionPanel/Orbit OnClick", "frames 1");
        Drag(new Vector3(960f, 950f), 30f, 0f);
        Assert.Equal(Quaternion.identity, PelteTo.FocusCamera.use.focusRotation);
        Drag(new Vector3(960f, 950f), 100f, 0f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 10f, 0f), PelteTo.FocusCamera.use.focusRotation) < 0.01f);
    }
}
