/*
 * Checks the DICOM widget's controls on a three-slice Head set. The slider and the scroll wheel
 * change the slice, dragging the image or the level handles changes the level (luminance) and the
 * window (contrast), and the resize handle and opening or closing a set change the widget's size.
 * OpenHead brings the widget up with Alt+D, clicks the set's plane and waits for it to settle, so
 * the controls are at their rest positions before the mouse looks for them. Results are read from
 * the DicomController and from the image, which is compared pixel by pixel.
 */
using MelreVan;
using UnityEngine;
using Xunit;

public class DicomControlsTests : DicomTest
{
    void OpenHead()
    {
        Set("Head");
        Scene();
        Run("key LeftAlt+D", "frames 3");
        Open("Head");
        Settle();
    }

    [Fact]
    public void TheSliderAndTheScrollWheelStepThroughTheSlices()
    {
        if (Isolated()) return;
        OpenHead();
        // When a set is open, the widget is the 64-pixel image plus 64, so 128 high.
        Assert.Equal(Size + 64, Get<UIWidget>(W).height);

        // the thumb (at the track's top for the first slice) pushed up past the top, where it stops, then 19 down
        Vector3 thumb = Press(W + "/Slider");
        MoveTo(thumb + new Vector3(0, 300));
        MoveTo(thumb + new Vector3(0, 281));

        // With slices 0..2, the thumb stopped at the top and then moved 19 pixels down lands on
        // slice 1 while still held; the image uses the default window 0.0325 at level 0.5.
        Assert.Equal(1, dicom.slice);
        AssertImage(1, 0.0325f, 0.5f);
        LetGo(thumb + new Vector3(0, 281));
        Run("wait 1.1");
        // After letting go and the widget's tween, the thumb rests at local y 64.
        Assert.Equal(64f, Find(W + "/Slider").transform.localPosition.y);

        // Each 0.1 of wheel moves one slice: 1 goes to 2, a second step stays on the last slice 2,
        // and -0.5 from 2 stops at slice 0 instead of going below it.
        Wheel(W + "/Texture", 0.1f);
        Assert.Equal(2, dicom.slice);
        Wheel(W + "/Texture", 0.1f);
        Assert.Equal(2, dicom.slice);
        Wheel(W + "/Texture", -0.5f);
        Assert.Equal(0, dicom.slice);
        NoFaults();
    }

    [Fact]
    public void DraggingTheImageSetsLevelAndWindowAndTheWindowKeepsTwoLevels()
    {
        if (Isolated()) return;
        OpenHead();

        Vector3 centre = Press(W + "/Texture");
        MoveTo(centre + new Vector3(1000, 500));

        // From the defaults 0.5 and 0.0325, 1000 pixels right raise the level by 0.1 and 500
        // pixels up raise the window by 0.05; the overlay shows them as whole percents, with 8.25
        // shown as 8.
        Assert.Equal(0.6f, dicom.luminance, 4);
        Assert.Equal(0.0825f, dicom.contrast, 4);
        AssertImage(0, dicom.contrast, dicom.luminance);
        Assert.Equal("Level: 60%\nWindow: 8%", Text("LevelWindow"));

        // back left and down to the screen's bottom edge (the window near 0), let go; then once more from the image
        // down to the edge: the window stops at 0 and the level stays
        MoveTo(new Vector3(centre.x, 0));
        LetGo(new Vector3(centre.x, 0));
        Drag(W + "/Texture", 0, -centre.y);

        // Returning x to the centre takes the level back to 0.5, so the level follows only the
        // horizontal move; the window is held at 0 and never goes negative.
        Assert.Equal(0f, dicom.contrast);
        Assert.Equal(0.5f, dicom.luminance, 4);
        AssertImage(0, 0f, dicom.luminance);
        NoFaults();
    }

    [Fact]
    public void TheLevelHandlesSetLevelAndWindowAndFollowThem()
    {
        if (Isolated()) return;
        OpenHead();
        const string level = W + "/Tools/Level";

        // With 256 pixels standing for 0..1, the Center's 25.6 pixels lift the level from 0.5 to
        // 0.6. Right's 51.2 pixels widen the window by 0.2, and Left's 25.6 pixels to the right
        // narrow it by 0.1, giving 0.0325 + 0.1 = 0.1325 with the level unchanged.
        Drag(level + "/Center", 25.6f, 0);
        Drag(level + "/Right", 51.2f, 0);
        Drag(level + "/Left", 25.6f, 0);

        Assert.Equal(0.6f, dicom.luminance, 4);
        Assert.Equal(0.1325f, dicom.contrast, 4);
        // Each handle sits half the window in pixels (0.1325 × 128 = 16.96) plus 32 from the
        // centre: Left at -23.36, Right at 74.56, and the background spans 2 × 48.96, cut to 97.
        float half = dicom.contrast * 0.5f * 256;
        Assert.Equal(25.6f, Find(level + "/Center").transform.localPosition.x, 3);
        Assert.Equal(25.6f - half - 32, Find(level + "/Left").transform.localPosition.x, 3);
        Assert.Equal(25.6f + half + 32, Find(level + "/Right").transform.localPosition.x, 3);
        Assert.Equal((int)(2 * (half + 32)), Get<UISprite>(level + "/Background").width);
        AssertImage(0, dicom.contrast, dicom.luminance);
        NoFaults();
    }

    [Fact]
    public void TheResizeHandleKeepsTheWindowSquareBetween100And1000Pixels()
    {
        if (Isolated()) return;
        OpenHead();

        // The drag's x adds to both sides: 128 + 900 = 1028 is clamped to 1000, 1000 − 1000 = 0 is
        // raised to 100, and 100 + 150 = 250.
        Drag(W + "/Resize", 900, 0);
        Assert.Equal(new Vector2(1000, 1000), Get<UIWidget>(W).localSize);

        Drag(W + "/Resize", -1000, 0);
        Assert.Equal(new Vector2(100, 100), Get<UIWidget>(W).localSize);

        Drag(W + "/Resize", 150, 0);
        Assert.Equal(new Vector2(250, 250), Get<UIWidget>(W).localSize);
        NoFaults();
    }

    [Fact]
    public void TheHintTheToolsAndTheWindowSizeFollowTheOpenSet()
    {
        if (Isolated()) return;
        Set("Head");
        Scene();
        Run("key LeftAlt+D", "frames 3");
        // Before a set is open, only the select-a-plane hint shows, at the 100-pixel least size.
        Assert.Equal(1f, Get<UILabel>(W + "/SelectAPlane").alpha);
        Assert.Equal(0f, Get<UIWidget>(W + "/Tools").alpha);
        Assert.Equal(new Vector2(100, 100), Get<UIWidget>(W).localSize);

        Open("Head");
        // 1.6 seconds cover the slide-in and the growth to 128 before the sizes are read.
        Run("wait 1.6");

        Assert.Equal(0f, Get<UILabel>(W + "/SelectAPlane").alpha);
        Assert.Equal(1f, Get<UIWidget>(W + "/Tools").alpha);
        Assert.Equal(1f, Get<UIWidget>(W + "/Resize").alpha);
        Assert.Equal(new Vector2(Size + 64, Size + 64), Get<UIWidget>(W).localSize);

        Click(W + "/Close");
        Run("wait 1.1");

        Assert.Equal(1f, Get<UILabel>(W + "/SelectAPlane").alpha);
        Assert.Equal(0f, Get<UIWidget>(W + "/Tools").alpha);
        Assert.Equal(0f, Get<UIWidget>(W + "/Resize").alpha);
        Assert.Equal(new Vector2(100, 100), Get<UIWidget>(W).localSize);
        NoFaults();
    }
}
