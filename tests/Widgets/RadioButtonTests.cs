/*
 * Checks a radio-button group through UI_RadioButton's static calls, which look buttons up by name
 * and group. Button and ActionButton create buttons with a collider under a parent named after the
 * group. ActionButton also adds a sprite and a UI_RadioButton_Color that has a distinct colour for
 * normal, hover, toggled, toggled-hover and disabled, so Shown can read a button's state from its
 * sprite's colour.
 */
using PelteTo;
using UnityEngine;
using Xunit;

public class RadioButtonTests : PlayerTest
{
    void Button(string name, bool isDefault = false)
    {
        Run("new Tools/" + name,
            "add Tools/" + name + " BoxCollider",
            "add Tools/" + name + " UI_RadioButton",
            "set Tools/" + name + " UI_RadioButton.toggleGroupName Tools",
            "set Tools/" + name + " UI_RadioButton.buttonName " + name,
            "set Tools/" + name + " UI_RadioButton.isDefault " + isDefault);
    }

    [Fact]
    public void ClickingOneButtonTurnsTheOthersOffAndPostsToggled()
    {
        if (Isolated()) return;
        Button("Pan", true);
        Button("Orbit");
        // After these frames the default, Pan, is on without any click.
        Run("frames 40");
        Assert.True(UI_RadioButton.GetButtonState("Pan"));

        // Clicking Orbit turns Pan off, and the group then reports Orbit as the toggled button.
        Run("send Tools/Orbit OnClick", "frames 1");

        Assert.True(UI_RadioButton.GetButtonState("Orbit"));
        Assert.False(UI_RadioButton.GetButtonState("Pan"));
        Assert.Equal("Orbit", UI_RadioButton.GetToggledButtonName("Tools"));
    }

    // The scene's buttons: object "ActionPanel/<name>" (named as its buttonName), a sprite coloured by UI_RadioButton_Color.
    void ActionButton(string name, bool isDefault = false)
    {
        // The path ends in the button name, so the object's name and its buttonName are the same.
        string path = "ActionPanel/" + name;
        Run("new " + path,
            "add " + path + " BoxCollider",
            "add " + path + " UISprite",
            "add " + path + " UI_RadioButton",
            "set " + path + " UI_RadioButton.toggleGroupName ActionPanel",
            "set " + path + " UI_RadioButton.buttonName " + name,
            "set " + path + " UI_RadioButton.isDefault " + isDefault,
            "add " + path + " UI_RadioButton_Color",
            "set " + path + " UI_RadioButton_Color.target #" + path,
            "set " + path + " UI_RadioButton_Color.normalColor 0.5,0.5,0.5",
            "set " + path + " UI_RadioButton_Color.hoverColor 1,1,1",
            "set " + path + " UI_RadioButton_Color.normalColor_toggled 0,1,0",
            "set " + path + " UI_RadioButton_Color.hoverColor_toggled 0,0,1",
            "set " + path + " UI_RadioButton_Color.disabledColor 0,0,0");
    }

    Color Shown(string name) { return Get<UISprite>("ActionPanel/" + name).color; }

    [Fact]
    public void TheStaticCallsNameButtonsByTheirObjectNameAndTheSpriteShowsTheState()
    {
        if (Isolated()) return;
        ActionButton("Pan", true);
        ActionButton("Move");
        ActionButton("Mark");
        Run("frames 40");

        // what PlayPresentationViewController and SlideUI_ObjectPickMode call, and what SelectedAnatomy asks
        UI_RadioButton.SetButtonActive("ActionPanel", "Move");
        Assert.True(UI_RadioButton.GetButtonState("Move"));
        Assert.Equal("Move", UI_RadioButton.GetToggledButtonName("ActionPanel"));
        // Move shows the toggled green and Pan the normal grey.
        Assert.Equal(new Color(0, 1, 0), Shown("Move"));
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Shown("Pan"));

        // The hover colour depends on the toggle: the untoggled Mark turns white, and the toggled
        // Move turns blue.
        Run("send ActionPanel/Mark OnHover true");
        Assert.Equal(Color.white, Shown("Mark"));
        Run("send ActionPanel/Move OnHover true");
        Assert.Equal(new Color(0, 0, 1), Shown("Move"));

        // a disabled toggled button hands the group back to its default
        UI_RadioButton.GetRadioButton("Move").SetEnabledState(false);
        // Disabling Move hands the toggle to the default, Pan, and paints Move black; clicking the
        // disabled Move afterwards leaves Pan toggled.
        Assert.Equal("Pan", UI_RadioButton.GetToggledButtonName("ActionPanel"));
        Assert.Equal(Color.black, Shown("Move"));
        Run("send ActionPanel/Move OnClick");
        Assert.Equal("Pan", UI_RadioButton.GetToggledButtonName("ActionPanel"));
    }
}
