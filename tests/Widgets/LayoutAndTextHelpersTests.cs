/*
 * Builds small UI hierarchies through Run's script commands (new creates a path, add attaches a
 * component, set assigns a field, and #path names another object), steps frames so the components
 * update, and then asserts the resulting geometry and text. The first test covers a badge anchored
 * to a side and a mark anchored to a corner, both following a resized reference, and a scroll list
 * whose label wraps once it has scrolled. The second covers a text field's hint, a validator that
 * drops spaces, tinting from a colour scheme and a spinner.
 */
using UnityEngine;
using Xunit;

public class LayoutAndTextHelpersTests : PlayerTest
{
    [Fact]
    public void WidgetsPinToASideAndLabelsWrapWhenTheirPanelScrolls()
    {
        if (Isolated()) return;
        // a badge pinned to the right side of a bar, and a corner mark inside it
        Run("new UI/Bar",
            "add UI UIPanel",
            "add UI/Bar UIWidget",
            "set UI/Bar UIWidget.width 200",
            "set UI/Bar UIWidget.height 100",
            "set UI/Bar Transform.localPosition 100,50,0",
            "new UI/Badge",
            "add UI/Badge UI_AnchorTo",
            "set UI/Badge UI_AnchorTo.reference #UI/Bar",
            "set UI/Badge UI_AnchorTo.side Right",
            "set UI/Badge UI_AnchorTo.offset 10,0",
            "set UI/Badge UI_AnchorTo.liveUpdate true",
            "new UI/Bar/Corner",
            "add UI/Bar/Corner UI_LocalAnchor",
            "set UI/Bar/Corner UI_LocalAnchor.reference #UI/Bar",
            "set UI/Bar/Corner UI_LocalAnchor.side TopRight",
            "set UI/Bar/Corner UI_LocalAnchor.liveUpdate true");
        // Padding of 5 on every side pulls the corner mark 5 in from the bar's top and right
        // edges.
        Get<UI_LocalAnchor>("UI/Bar/Corner").padding = new RectOffset(5, 5, 5, 5);   // the inspector's padding
        Run("frames 2");
        // The bar is centred at x=100 with a half-width of 100, so its right edge is at 200 and
        // the 10 offset puts the badge at 210; the corner sits at half-size minus padding, 100-5
        // and 50-5.
        Assert.Equal(new Vector3(210, 50, 0), Find("UI/Badge").transform.position);
        Assert.Equal(new Vector3(95, 45, 0), Find("UI/Bar/Corner").transform.localPosition);
        // With liveUpdate on, widening the bar to 300 moves its right edge to 250 and the badge to
        // 260 after one frame.
        Run("set UI/Bar UIWidget.width 300", "frames 1");
        Assert.Equal(new Vector3(260, 50, 0), Find("UI/Badge").transform.position);

        // a scroll list: scrolling over an item scrolls the list, and its long label wraps at 250
        Run("new List/Item/Label",
            "add List UIPanel",
            "set List UIPanel.baseClipRegion 0,0,200,100",
            "add List CAScrollView",
            "set List CAScrollView.movement Vertical",
            "add List/Item UIWidget",
            "set List/Item UIWidget.width 200",
            "set List/Item UIWidget.height 400",
            "add List/Item UI_ForwardScrollToPanel",
            "add List/Item BoxCollider",
            "set List/Item BoxCollider.size 200,400,1",
            "new Camera",
            "add Camera Camera",
            "set Camera Camera.orthographic true",
            "set Camera Camera.orthographicSize 540",
            "set Camera Transform.localPosition 0,0,-100",
            "add Camera UICamera",
            "add List/Item/Label UILabel",
            "set List/Item/Label UILabel.overflowMethod ResizeFreely",
            "set List/Item/Label UILabel.text \"The greater trochanter of the left femur\"",
            "add List/Item/Label UI_ExpandTextUntil",
            "frames 1");
        // Before any scroll the freely resizing label keeps its unwrapped width of 320.
        Assert.Equal(320, Get<UILabel>("List/Item/Label").width);

        // the wheel turned over the item
        Run("mouse 960 540 scroll -0.1", "frames 2");

        // The wheel over the item's collider is passed on to the list, which moves to y=25; the
        // label is then held to 250 wide and wraps, growing to 32 high.
        Assert.Equal(25f, Find("List").transform.localPosition.y);
        Assert.Equal(250, Get<UILabel>("List/Item/Label").width);
        Assert.Equal(32, Get<UILabel>("List/Item/Label").height);
    }

    [Fact]
    public void FieldsHideTheirHintRejectSpacesAndWidgetsFollowTheScheme()
    {
        if (Isolated()) return;
        Run("new Login/User",
            "add Login/User UIInput",
            "add Login/User UIInput_ValidateNoSpace",
            "new Login/User/Hint",
            "add Login/User/Hint UILabel",
            "set Login/User/Hint UILabel.text \"User name\"",
            "set Login/User/Hint UILabel.alpha 0.5",
            "add Login/User/Hint UI_HideTextboxHint",
            "set Login/User/Hint UI_HideTextboxHint.input #Login/User",
            "new Scheme",
            "add Scheme CSColorScheme",
            "set Scheme CSColorScheme.normalColor 0,0.5,1",
            "new Login/Title",
            "add Login/Title UISprite",
            "add Login/Title CScolorScheme_BaseColor",
            "new Login/Spinner",
            "add Login/Spinner SpinnerRotate",
            "frames 1");
        Assert.Equal(0.5f, Get<UILabel>("Login/User/Hint").alpha);

        // Selecting the input sends it the key presses; the validator drops the space, so only j
        // and d reach the value.
        UICamera.selectedObject = Find("Login/User");
        Run("key J", "frames 2", "key Space", "frames 2", "key D", "frames 2");

        Assert.Equal("jd", Get<UIInput>("Login/User").value);
        // With text in the field the hint is hidden at alpha 0, and the title sprite has taken the
        // scheme's normal colour.
        Assert.Equal(0f, Get<UILabel>("Login/User/Hint").alpha);
        Assert.Equal(new Color(0, 0.5f, 1), Get<UISprite>("Login/Title").color);
        Run("frames 53");
        Assert.Equal(40f, Find("Login/Spinner").transform.localEulerAngles.z, 2);

        // Clearing the value brings the hint's 0.5 alpha back at once, without a frame being
        // stepped.
        Get<UIInput>("Login/User").value = "";
        Assert.Equal(0.5f, Get<UILabel>("Login/User/Hint").alpha);
    }
}
