/*
 * Tests the context menu built by Menu. Showing it near a screen edge keeps it on screen and
 * raises ContextIsShown, disabling an item greys it and drops its collider, and hiding clears it.
 * Hovering an item that has a submenu opens the submenu until the pointer reaches another
 * top-level item. UI_ContextMenu sits on the panel root, and the buttons live under its first
 * child, Offset.
 */
using UnityEngine;
using Xunit;

public class ContextMenuTests : PlayerTest
{
    // The menu as a scene holds it: a panel, its offset root (first child) with the buttons.
    void Menu()
    {
        Run("new Menu/Offset/Copy",
            "add Menu/Offset/Copy BoxCollider",
            "set Menu/Offset/Copy BoxCollider.size 100,20,1",
            "add Menu/Offset/Copy UISprite",
            "add Menu/Offset/Copy UI_ContextSubButton",
            "set Menu/Offset/Copy UI_ContextSubButton.disabledColor 0.5,0.5,0.5",
            "new Menu/Offset/More/Sub/Item",
            "set Menu/Offset/More/Sub/Item Transform.localPosition 150,0,0",
            "add Menu/Offset/More/Sub/Item BoxCollider",
            "set Menu/Offset/More/Sub/Item BoxCollider.size 100,20,1",
            "set Menu/Offset/More Transform.localPosition 0,-30,0",
            "add Menu/Offset/More BoxCollider",
            "set Menu/Offset/More BoxCollider.size 100,20,1",
            "add Menu/Offset/More UI_ContextSubmenu",
            "set Menu/Offset/More UI_ContextSubmenu.submenuRoot #Menu/Offset/More/Sub",
            "add Menu UIPanel",
            "add Menu UI_ContextMenu",
            "set Menu UI_ContextMenu.menuSize 200,100,0");
        // what the inspector holds: the submenu closed, the menu's screen padding (the host can write neither)
        Find("Menu/Offset/More/Sub").SetActive(false);
        // An empty RectOffset means no padding, so only the 200 by 100 menu size decides how far
        // the menu is moved in from the screen edge.
        Get<UI_ContextMenu>("Menu").screenPadding = new RectOffset();
        Run("frames 1");
    }

    [Fact]
    public void TheMenuShowsKeptOnScreenWithDisabledItemsGreyedAndHides()
    {
        if (Isolated()) return;
        Menu();
        var menu = Get<UI_ContextMenu>("Menu");
        // Nullable so the test can tell "never raised" from a raised false.
        bool? shown = null;
        menu.ContextIsShown += v => shown = v;
        // Hiding first puts the menu in a known hidden state before it is shown.
        menu.Hide();
        Assert.False(menu.contextIsShown);

        // right-clicked near the bottom-right corner of the screen
        menu.screenPosition = new Vector3(1900.6f, 50, 0);
        Run("send Menu Show true");
        // Called directly after Show so the screen constraint is applied before positions are
        // read.
        menu.ConstrainPositionToScreen();
        Assert.True(shown);
        Assert.True(menu.contextIsShown);
        Assert.Equal(1f, Get<UIPanel>("Menu").alpha);
        // The root lands on the whole-pixel 1900 rather than 1900.6, and the edge correction shows
        // up on Offset instead, at x -180.
        Assert.Equal(new Vector3(1900, 50, 0), Find("Menu").transform.localPosition);
        Assert.Equal(new Vector3(-180, 50, 1), Find("Menu/Offset").transform.localPosition);

        menu.SetContextButtonEnabled("Copy", false);
        Assert.False(Get<BoxCollider>("Menu/Offset/Copy").enabled);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Get<UISprite>("Menu/Offset/Copy").color);

        menu.Hide();
        // Hide raises ContextIsShown with false, deactivates Offset and sets the panel alpha to 0.
        Assert.False(shown);
        Assert.False(Find("Menu/Offset").activeSelf);
        Assert.Equal(0f, Get<UIPanel>("Menu").alpha);
    }

    [Fact]
    public void HoveringAnItemOpensItsSubmenuUntilThePointerGoesToAnotherItem()
    {
        if (Isolated()) return;
        Menu();
        // An orthographic size of 540 makes the camera show 1080 units high around the origin, so
        // the pointer at 960 510 is 30 below centre, over the More item at y -30.
        Run("send Menu Show true",
            "new Camera",
            "add Camera Camera",
            "set Camera Camera.orthographic true",
            "set Camera Camera.orthographicSize 540",
            "set Camera Transform.localPosition 0,0,-10",
            "add Camera UICamera",
            "mouse 960 510",
            "frames 2");
        Assert.True(Find("Menu/Offset/More/Sub").activeSelf);

        // x 1110 is 150 right of centre, over the submenu item placed at local x 150; the submenu
        // stays open while the pointer is on it.
        Run("mouse 1110 510", "frames 3");    // onto the submenu's item
        Assert.True(Find("Menu/Offset/More/Sub").activeSelf);

        Run("mouse 960 540", "frames 3");     // onto Copy
        Assert.False(Find("Menu/Offset/More/Sub").activeSelf);
    }
}
