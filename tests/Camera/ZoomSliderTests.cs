/*
 * The tests check two zoom sliders against FocusCamera.use's distance, on a thumb track that runs
 * from -100 to 100. One is the scene's vertical slider and the other a ZoomSliderGUI bar built
 * with Run commands. Percent maps a distance onto the 1-to-40 range. The starting distance of 5
 * therefore puts the vertical thumb at -100 + 200 × 4/39 ≈ -79.5. A drag of 100 moves either thumb
 * half the track, which adds 0.5 to that fraction, or 19.5 units of distance.
 */
using PelteTo;
using UnityEngine;
using Xunit;

public class ZoomSliderTests : AnatomyScene
{
    static FocusCamera cam { get { return PelteTo.FocusCamera.use; } }

    static float ThumbY(string path) { return Find(path).transform.localPosition.y; }

    // the camera's distance as a fraction of its range (1 to 40)
    static float Percent(float distance) { return (distance - 1f) / 39f; }

    [Fact]
    public void TheVerticalSliderAndTheCameraDistanceFollowEachOther()
    {
        if (Isolated()) return;
        const string thumb = "UI Root/ZoomSlider/Thumb";
        CAScene();
        Settle();
        Assert.Equal(-100f + 200f * Percent(5f), ThumbY(thumb), 3);

        // Dragging the thumb up 100 screen pixels raises it half the track and zooms out.
        Drag(OnScreen(Find(thumb).transform.position, UICam), 0f, 100f);
        Run("frames 30");
        Assert.Equal(1f + 39f * (Percent(5f) + 0.5f), cam.distance, 3);
        Assert.Equal(-100f + 200f * (Percent(5f) + 0.5f), ThumbY(thumb), 3);

        // Setting the far limit of 40 puts the thumb at the top of the track, +100.
        cam.SetDistance(40f, false);
        Assert.Equal(100f, ThumbY(thumb), 3);
    }

    [Fact]
    public void TheZoomBarThumbShowsNearAtTheTopAndDraggingItDownZoomsOut()
    {
        if (Isolated()) return;
        CAScene();
        Settle();
        Run("new ZoomBar/Thumb",
            "add ZoomBar UIWidget",
            "set ZoomBar UIWidget.height 224",
            "add ZoomBar/Thumb BoxCollider",
            "add ZoomBar ZoomSliderGUI",
            "set ZoomBar ZoomSliderGUI.slider #ZoomBar/Thumb",
            "frames 1");
        // This bar runs the other way round, with near at the top, so the thumb's y is 200 × (1 −
        // fraction) − 100.
        Assert.Equal(200f * (1f - Percent(5f)) - 100f, ThumbY("ZoomBar/Thumb"), 3);

        Run("send ZoomBar/Thumb OnDrag 0,-100", "frames 30");
        Assert.Equal(1f + 39f * (Percent(5f) + 0.5f), cam.distance, 3);
        Assert.Equal(200f * (0.5f - Percent(5f)) - 100f, ThumbY("ZoomBar/Thumb"), 3);
        Assert.Equal(-9f, Find("ZoomBar/Thumb").transform.localPosition.x);
    }
}
