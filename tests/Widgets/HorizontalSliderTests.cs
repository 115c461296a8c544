/*
 * Tests the horizontal slider: dragging its thumb, the thumb being held to the rail, the end icons
 * jumping to 0 and 1, and a rail click moving the thumb under the pointer. The percent is the
 * thumb's place between minPosition and maxPosition. Each change is reported through
 * OnSliderUpdate and gathered into updates.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HorizontalSliderTests : PlayerTest
{
    /// <summary>
    /// Every value passed to OnSliderUpdate, in order; the tests read the last one.
    /// </summary>
    readonly List<float> updates = new List<float>();

    // The slider as a scene holds it: a thumb, end icons and a rail, the thumb travelling from -100 to 100.
    void Slider()
    {
        Run("new Slider/Thumb",
            "add Slider/Thumb BoxCollider",
            "new Slider/Left",
            "new Slider/Right",
            "new Slider/Rail",
            "add Slider/Rail BoxCollider",
            "set Slider/Rail BoxCollider.size 200,20,1",
            "add Slider UI_HorizontalSlider",
            "set Slider UI_HorizontalSlider.sliderThumb #Slider/Thumb",
            "set Slider UI_HorizontalSlider.leftIcon #Slider/Left",
            "set Slider UI_HorizontalSlider.rightIcon #Slider/Right",
            "set Slider UI_HorizontalSlider.rail #Slider/Rail",
            "set Slider UI_HorizontalSlider.minPosition -100",
            "set Slider UI_HorizontalSlider.maxPosition 100",
            "frames 1");
        Get<UI_HorizontalSlider>("Slider").OnSliderUpdate += updates.Add;
    }

    float ThumbX { get { return Find("Slider/Thumb").transform.localPosition.x; } }

    [Fact]
    public void DraggingTheThumbSetsThePercentAndTellsTheListeners()
    {
        if (Isolated()) return;
        Slider();
        // The thumb starts at 0, half way between -100 and 100.
        Assert.Equal(0.5f, Get<UI_HorizontalSlider>("Slider").GetCurrentPercent());

        Run("send Slider/Thumb OnDrag 40,0");

        Assert.Equal(40f, ThumbX);
        // (40 - -100) / (100 - -100) = 140 / 200 = 0.7; the 4 is the number of decimal places
        // compared.
        Assert.Equal(0.7f, Get<UI_HorizontalSlider>("Slider").GetCurrentPercent(), 4);
        Assert.Equal(0.7f, updates[updates.Count - 1], 4);
    }

    [Fact]
    public void TheThumbStaysOnTheRailAndTheEndsAndRailJumpToTheirPercent()
    {
        if (Isolated()) return;
        Slider();

        Run("send Slider/Thumb OnDrag 500,30");
        // The drag of 500 is capped at maxPosition 100 and the vertical 30 is dropped, so the
        // thumb stays on the rail's line.
        Assert.Equal(new Vector3(100, 0, 0), Find("Slider/Thumb").transform.localPosition);
        Assert.Equal(1f, updates[updates.Count - 1]);

        Run("send Slider/Left OnClick");
        Assert.Equal(-100f, ThumbX);
        // The left icon moves the thumb to minPosition and reports 0; the right icon reports 1.
        Assert.Equal(0f, updates[updates.Count - 1]);
        Run("send Slider/Right OnClick");
        Assert.Equal(1f, updates[updates.Count - 1]);

        // a click on the rail, 50 pixels right of its centre, through an orthographic NGUI camera
        Run("new Camera",
            "add Camera Camera",
            "set Camera Camera.orthographic true",
            "set Camera Camera.orthographicSize 540",
            "set Camera Transform.localPosition 0,0,-10",
            "add Camera UICamera",
            "mouse 1010 540 0",
            "frames 3");
        // With the camera showing 1080 units high and centred, pointer x 1010 is 50 right of the
        // screen centre, so the thumb goes to 50 and the percent is (50 + 100) / 200 = 0.75.
        Assert.Equal(50f, ThumbX, 3);
        Assert.Equal(0.75f, updates[updates.Count - 1], 3);
    }
}
