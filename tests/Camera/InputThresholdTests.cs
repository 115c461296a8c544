using PelteTo;
using UnityEngine;
using Xunit;

public class InputThresholdTests : AnatomyScene
{
    [Fact]
    public void RaisedThresholdsLetAShakyClickCountAndKeepASmallMoveFromDragging()
    {
        if (Isolated()) return;
        CAScene();
        Settle();
        Tool("Orbit");
        Vector3 pan = OnScreen(Tools + "Pan");

        // a click that wanders 11 pixels (past the click threshold, still on the 26-pixel button) is a drag, not a click
        Drag(pan, 8f, 8f);
        Assert.False(UI_RadioButton.GetButtonState("Pan"));

        InputThesholds.use.SetMouseClickThreshold(50f);
        InputThesholds.use.SetMouseDragThreshold(50f);
        Assert.Equal(50f, Get<UICamera>(Cam).mouseClickThreshold);

        Drag(pan, 8f, 8f);
        Assert.True(UI_RadioButton.GetButtonState("Pan"));

        // with the orbit tool a 30-pixel move on the background no longer drags; a longer one does
        Tool("Orbit");
        Drag(new Vector3(960f, 950f), 30f, 0f);
        Assert.Equal(Quaternion.identity, PelteTo.FocusCamera.use.focusRotation);
        Drag(new Vector3(960f, 950f), 100f, 0f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 10f, 0f), PelteTo.FocusCamera.use.focusRotation) < 0.01f);
    }
}
