/*
 * Drives the DICOM widget's controls with UI messages and checks the viewer's state and the
 * rendered slice after each one. The controls covered are the slider and scroll wheel that pick a
 * slice, and drags on the image and on the level handles that set luminance and contrast. The
 * tests also cover the resize handle and the hint and tools that appear with an open set. OpenHead
 * creates a three-slice Head set, builds the scene, opens the widget with Alt+D and opens the set.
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
    }

    [Fact]
    public void TheSliderAndTheScrollWheelStepThroughTheSlices()
    {
        if (Isolated()) return;
        OpenHead();
        Run("wait 1.2");
        // Once the opening animation has run, the widget is the image size plus 64 pixels.
        Assert.Equal(Size + 64, Get<UIWidget>(W).height);

        Send(W + "/Slider", "OnPress", "true");
        // The oversize drag followed by a 19-pixel drag back ends on slice 1 of the three, 0 to 2.
        Send(W + "/Slider", "OnDrag", "0,1000");
        Send(W + "/Slider", "OnDrag", "0,-19");

        Assert.Equal(1, dicom.slice);
        AssertImage(1, 0.0325f, 0.5f);
        // On release the slider settles at y 64 within about a second.
        Send(W + "/Slider", "OnPress", "false");
        Run("wait 1.1");
        Assert.Equal(64f, Find(W + "/Slider").transform.localPosition.y);

        // Each 0.1 of scroll moves one slice: it moves up to 2 and stays there at the last slice,
        // then -0.5 stops at the first.
        Send(W + "/Texture", "OnScroll", "0.1");
        Assert.Equal(2, dicom.slice);
        Send(W + "/Texture", "OnScroll", "0.1");
        Assert.Equal(2, dicom.slice);
        Send(W + "/Texture", "OnScroll", "-0.5");
        Assert.Equal(0, dicom.slice);
        NoFaults();
    }

    [Fact]
    public void DraggingTheImageSetsLevelAndWindowAndTheWindowKeepsTwoLevels()
    {
        if (Isolated()) return;
        OpenHead();

        // Horizontal drag moves luminance and vertical drag moves contrast by 0.0001 per pixel:
        // 0.5 + 1000×0.0001 = 0.6 and 0.0325 + 500×0.0001 = 0.0825, shown rounded as 60% and 8%.
        Send(W + "/Texture", "OnDrag", "1000,500");

        Assert.Equal(0.6f, dicom.luminance, 4);
        Assert.Equal(0.0825f, dicom.contrast, 4);
        AssertImage(0, dicom.contrast, dicom.luminance);
        Assert.Equal("Level: 60%\nWindow: 8%", Text("LevelWindow"));

        // Contrast cannot go below 0, while luminance moves back by 0.1 to 0.5.
        Send(W + "/Texture", "OnDrag", "-1000,-100000");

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

        // Dragging the centre handle 25.6 pixels moves luminance by 25.6/256 = 0.1, to 0.6. The
        // asserted contrast 0.1325 is 0.0325 plus (51.2 − 25.6)/256, from the right handle dragged
        // outwards and the left one inwards.
        Send(level + "/Center", "OnDrag", "25.6,0");
        Send(level + "/Right", "OnDrag", "51.2,0");
        Send(level + "/Left", "OnDrag", "25.6,0");

        Assert.Equal(0.6f, dicom.luminance, 4);
        Assert.Equal(0.1325f, dicom.contrast, 4);
        // half is the window's half-width in pixels, 0.1325×0.5×256 ≈ 16.96. Each side handle
        // stands 32 pixels beyond it from the centre, and the background spans both,
        // (int)(2×48.96) = 97.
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
        Run("wait 1.2");

        // The widget stays square and its size is clamped: +2000 stops at 1000, -5000 stops at
        // 100, and +150 from 100 gives 250.
        Send(W + "/Resize", "OnDrag", "2000,0");
        Assert.Equal(new Vector2(1000, 1000), Get<UIWidget>(W).localSize);

        Send(W + "/Resize", "OnDrag", "-5000,0");
        Assert.Equal(new Vector2(100, 100), Get<UIWidget>(W).localSize);

        Send(W + "/Resize", "OnDrag", "150,0");
        Assert.Equal(new Vector2(250, 250), Get<UIWidget>(W).localSize);
        NoFaults();
    }

    [Fact]
    public void TheHintTheToolsAndTheWindowSizeFollowTheOpenSet()
    {
        if (Isolated()) return;
        Set("Head");
        Scene();
        // Before a set is open, the hint shows, the tools are hidden and the widget has its
        // minimum 100×100 size.
        Run("key LeftAlt+D", "frames 3");
        Assert.Equal(1f, Get<UILabel>(W + "/SelectAPlane").alpha);
        Assert.Equal(0f, Get<UIWidget>(W + "/Tools").alpha);
        Assert.Equal(new Vector2(100, 100), Get<UIWidget>(W).localSize);

        Open("Head");
        // Opening fades the hint out, fades the tools and resize handle in, and grows the widget
        // to the image size plus 64.
        Run("wait 1.6");

        Assert.Equal(0f, Get<UILabel>(W + "/SelectAPlane").alpha);
        Assert.Equal(1f, Get<UIWidget>(W + "/Tools").alpha);
        Assert.Equal(1f, Get<UIWidget>(W + "/Resize").alpha);
        Assert.Equal(new Vector2(Size + 64, Size + 64), Get<UIWidget>(W).localSize);

        // Closing restores the unopened look.
        Send(W + "/Close", "OnClick");
        Run("wait 1.1");

        Assert.Equal(1f, Get<UILabel>(W + "/SelectAPlane").alpha);
        Assert.Equal(0f, Get<UIWidget>(W + "/Tools").alpha);
        Assert.Equal(0f, Get<UIWidget>(W + "/Resize").alpha);
        Assert.Equal(new Vector2(100, 100), Get<UIWidget>(W).localSize);
        NoFaults();
    }
}
