/*
 * Checks that a hotkey button posts ForceClickOnButton with its own GameObject when its key is
 * released. It also checks that the button stays silent while a text input is selected.
 * ClickListener records each posted button in order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HotkeyButtonTests : PlayerTest
{
    // Nothing in the program observes "ForceClickOnButton" yet; this stands where its observer would be.
    class ClickListener : MonoBehaviour
    {
        public readonly List<GameObject> buttons = new List<GameObject>();
        void Awake() { NotificationCenter.DefaultCenter().AddObserver(this, "ForceClickOnButton"); }
        void ForceClickOnButton(Notification n) { buttons.Add((GameObject)n.data); }
    }

    [Fact]
    public void ReleasingTheKeyAsksForAClickOnItsButtonUnlessTypingInAField()
    {
        if (Isolated()) return;
        var heard = new GameObject("Listener").AddComponent<ClickListener>().buttons;
        Run("new Dock/Notes",
            "add Dock/Notes UI_CAHotkey",
            "set Dock/Notes UI_CAHotkey.keyCode N",
            "new Dock/Unset",
            "add Dock/Unset UI_CAHotkey",
            "new UI/Name",
            "add UI/Name UIInput",
            "key N",
            "frames 1");
        // Dock/Unset has no keyCode set and never shows up in the list.
        Assert.Empty(heard);   // pressed, not yet released
        Run("frames 1");
        Assert.Equal(new[] { Find("Dock/Notes") }, heard);

        UICamera.selectedObject = Find("UI/Name");
        // With the input selected, pressing and releasing N types into the field, so the list
        // still holds only the first click.
        Run("key N", "frames 3");
        Assert.Single(heard);
    }
}
