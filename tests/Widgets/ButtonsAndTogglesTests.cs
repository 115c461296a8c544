/*
 * Exercises button widgets built from Run command strings: sprite toggle buttons that swap sprite
 * names by state, a tweened button fading its sprite colour, a lesson text button, and a plain
 * text button sized to its label. It also covers NGUI buttons with shared enabling, a click punch,
 * state-following hover colours and a selection highlight. In the command strings "new" creates an
 * object at a path, "add" attaches a component, "set" writes a member, and a value starting with #
 * names another object by its path. Tweened colours and scales are read only after enough frames
 * for them to settle.
 */
using UnityEngine;
using Xunit;

public class ButtonsAndTogglesTests : PlayerTest
{
    [Fact]
    public void ToggleButtonsSwapTheirLookAndTextButtonsFitTheirText()
    {
        if (Isolated()) return;
        // a sprite toggle button
        Run("new UI/Toggle",
            "add UI/Toggle BoxCollider",
            "add UI/Toggle UISprite",
            "add UI/Toggle UIToggleButton",
            "set UI/Toggle UIToggleButton.normalSprite off",
            "set UI/Toggle UIToggleButton.hoverSprite off_hover",
            "set UI/Toggle UIToggleButton.normalSprite_toggled on",
            "set UI/Toggle UIToggleButton.hoverSprite_toggled on_hover",
            "set UI/Toggle UIToggleButton.disabledSprite disabled",
            "frames 1");
        // Counts OnToggle events so the single click can be checked to fire exactly one.
        int toggles = 0;
        Get<UIToggleButton>("UI/Toggle").OnToggle += () => toggles++;
        Assert.Equal("off", Get<UISprite>("UI/Toggle").spriteName);
        Run("send UI/Toggle OnHover true", "send UI/Toggle OnClick");
        // Hover followed by a click shows the toggled hover sprite, so the sprite reflects both
        // the hover and the toggled state at once.
        Assert.Equal("on_hover", Get<UISprite>("UI/Toggle").spriteName);
        Assert.Equal(1, toggles);
        Get<UIToggleButton>("UI/Toggle").isEnabled = false;
        Assert.Equal("disabled", Get<UISprite>("UI/Toggle").spriteName);
        // Disabling shows the disabled sprite straight away, and the toggle then reads as off.
        Assert.False(Get<UIToggleButton>("UI/Toggle").isToggled);

        // a tweened toggle: its colour moves to the active colour
        Run("new UI/CA",
            "add UI/CA BoxCollider",
            "add UI/CA UISprite",
            "add UI/CA UI_CAButton",
            "set UI/CA UI_CAButton.activeColor 0,1,0",
            "set UI/CA UI_CAButton.disabledColor 0.5,0.5,0.5",
            "frames 1",
            "set UI/CA UI_CAButton.isActive true",
            "frames 15");
        // Fifteen frames let the colour tween reach the active colour, pure green.
        Assert.Equal(new Color(0, 1, 0), Get<UISprite>("UI/CA").color);
        Run("set UI/CA UI_CAButton.isEnabled false", "frames 15");
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Get<UISprite>("UI/CA").color);
        // Disabling also turns off the collider and clears isActive, so the button can no longer
        // be clicked or stay active.
        Assert.False(Get<BoxCollider>("UI/CA").enabled);
        Assert.False(Get<UI_CAButton>("UI/CA").isActive);

        // a lesson text button (as the lesson controls' button prefab holds it)
        Run("new Lesson/Gear/Border",
            "add Lesson/Gear/Border UISprite",
            "new Lesson/Gear/Label",
            "add Lesson/Gear/Label UILabel",
            "add Lesson/Gear UISprite",
            "add Lesson/Gear CSTextButton_Toggle",
            "set Lesson/Gear CSTextButton_Toggle.myLabel #Lesson/Gear/Label",
            "set Lesson/Gear CSTextButton_Toggle.myBorder #Lesson/Gear/Border",
            "frames 1");
        var gear = Get<CSTextButton_Toggle>("Lesson/Gear");
        int clicks = 0;
        gear.OnButtonClick += () => clicks++;
        // Setup gives the label text, a size of 75 by 40 and a position; only the text and the 40
        // height are checked below.
        gear.Setup("Neutral", new Vector2(75, 40), new Vector3(0, 120, 0));
        gear.SetToggledState(true);
        // Forty frames give the click's effects time to finish before the label, size and border
        // are read.
        Run("send Lesson/Gear OnClick", "frames 40");
        Assert.Equal(1, clicks);
        Assert.Equal("Neutral", Get<UILabel>("Lesson/Gear/Label").text);
        Assert.Equal(40, Get<UISprite>("Lesson/Gear").height);
        // The toggled state set before the click is expected to show as a green border.
        Assert.Equal(Color.green, Get<UISprite>("Lesson/Gear/Border").color);

        // a plain text button: the background grows around its label and gets a collider
        Run("new UI/Text/Label",
            "add UI/Text/Label UILabel",
            "set UI/Text/Label UILabel.overflowMethod ResizeFreely",
            "add UI/Text UISprite",
            "add UI/Text UISimpleTextButton",
            "set UI/Text UISimpleTextButton.label #UI/Text/Label",
            "set UI/Text UISimpleTextButton.background #UI/Text",
            "frames 1",
            "set UI/Text UISimpleTextButton.displayText \"Open Session\"");
        // The text is set only after the first frame, and the background is then expected at
        // 12*8+18 = 114 wide and 16+23 = 39 high, larger than the freely resizing label it wraps.
        Assert.Equal(12 * 8 + 18, Get<UISprite>("UI/Text").width);
        Assert.Equal(16 + 23, Get<UISprite>("UI/Text").height);
        Assert.NotNull(Get<BoxCollider>("UI/Text"));
    }

    /// <summary>
    /// Builds a bare NGUI button at the path, with a collider, a sprite and a UIButton; callers add
    /// the components under test afterwards.
    /// </summary>
    void NguiButton(string path)
    {
        Run("new " + path,
            "add " + path + " BoxCollider",
            "add " + path + " UISprite",
            "add " + path + " UIButton");
    }

    [Fact]
    public void ButtonsAreDisabledTogetherPunchAndChangeTheirColours()
    {
        if (Isolated()) return;
        NguiButton("UI/Copy");
        Run("add UI/Copy SetAllButtonsEnabledState", "add UI/Copy PunchOnClick", "frames 1");
        // Fifteen frames let the colour change to grey finish before it is read.
        Run("send UI/Copy SetButtonsEnabled false", "frames 15");
        Assert.False(Get<UIButton>("UI/Copy").isEnabled);
        Assert.Equal(Color.grey, Get<UISprite>("UI/Copy").color);
        Run("send UI/Copy SetButtonsEnabled true", "frames 15");
        Assert.True(Get<UIButton>("UI/Copy").isEnabled);
        Assert.Equal(Color.white, Get<UISprite>("UI/Copy").color);

        // the punch shrinks the button for a moment, then it is back to its size
        Run("send UI/Copy OnClick", "frames 10");
        // Ten frames in, the punch is still under way, so the scale differs from one; fifty frames
        // later it is back to exactly one.
        Assert.NotEqual(Vector3.one, Find("UI/Copy").transform.localScale);
        Run("frames 50");
        Assert.Equal(Vector3.one, Find("UI/Copy").transform.localScale);

        // a toggle whose hover colour follows its state
        NguiButton("UI/Eye");
        Run("add UI/Eye UI_ToggleEvent",
            "add UI/Eye MultipleHoverColors",
            "set UI/Eye MultipleHoverColors.button #UI/Eye",
            "set UI/Eye MultipleHoverColors.onHover 0,1,0",
            "set UI/Eye MultipleHoverColors.offHover 1,0,0",
            "frames 1");
        // Before any click the toggle is off, so the hover colour is the offHover red; one click
        // switches it to the onHover green.
        Assert.Equal(Color.red, Get<UIButton>("UI/Eye").hover);
        Run("send UI/Eye OnClick");
        Assert.Equal(Color.green, Get<UIButton>("UI/Eye").hover);

        // a field highlighted while selected
        NguiButton("UI/Field");
        Run("add UI/Field UI_HighlightOnSelect_Color", "frames 1", "send UI/Field OnSelect true", "frames 15");
        // Selecting the field tints it yellow and deselecting returns it to white, each read after
        // fifteen frames.
        Assert.Equal(Color.yellow, Get<UISprite>("UI/Field").color);
        Run("send UI/Field OnSelect false", "frames 15");
        Assert.Equal(Color.white, Get<UISprite>("UI/Field").color);
    }
}
