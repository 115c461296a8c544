/*
 * Builds a tooltip prefab and a button that uses it through the player's script commands, then
 * checks what hovering does. The first test checks three things: the tooltip is created under the
 * button in the selected language at the button's offset, it fades in, and it is removed when
 * hovering ends. The second test checks that a landmark pin posts ShowTooltip and HideTooltip
 * notifications instead of showing a tooltip itself.
 */
using System.Collections.Generic;
using System.IO;
using I2.Loc;
using UnityEngine;
using Xunit;

public class SimpleTooltipsTests : PlayerTest
{
    // The tooltip prefab: a panel with a label, managed by ManageSimpleTooltip; and a button that shows it.
    void TooltipButton()
    {
        // The button's simpleTooltip field is set to the prefab's ManageSimpleTooltip component.
        // One frame is run before the helper returns.
        Run("new Prefabs/Tooltip/Label",
            "add Prefabs/Tooltip/Label UILabel",
            "add Prefabs/Tooltip UIPanel",
            "add Prefabs/Tooltip ManageSimpleTooltip",
            "new UI/Hide",
            "add UI/Hide BoxCollider",
            "add UI/Hide SimpleTooltip",
            "set UI/Hide SimpleTooltip.displayString Tooltip_Hide",
            "set UI/Hide SimpleTooltip.offset 0,40,0",
            "set UI/Hide SimpleTooltip.simpleTooltip #Prefabs/Tooltip:ManageSimpleTooltip",
            "frames 1");
    }

    [Fact]
    public void HoveringAButtonShowsItsTooltipInTheCurrentLanguage()
    {
        if (Isolated()) return;
        string resources = Path.Combine(Application.dataPath, "Resources");
        Directory.CreateDirectory(resources);
        // The file is written before CurrentLanguage is set and before the button is built. The
        // test expects the label to carry the French column's value for the key Tooltip_Hide.
        File.WriteAllText(Path.Combine(resources, "I2Languages.csv"),
            "Key,English (United States),French (France)\nTooltip_Hide,Hide the selection,Cacher la sélection\n");
        LocalizationManager.CurrentLanguage = "French (France)";
        TooltipButton();

        Run("send UI/Hide OnTooltip true", "frames 1");

        // The shown tooltip is expected as the button's first child, and its local position is the
        // button's offset.
        Transform tip = Find("UI/Hide").transform.GetChild(0);
        Assert.Equal("Cacher la sélection", tip.GetComponentInChildren<UILabel>().text);
        Assert.Equal(new Vector3(0, 40, 0), tip.localPosition);
        // One frame after showing, the panel's alpha is still below 1. Fifteen more frames must
        // bring it exactly to 1.
        Assert.True(tip.GetComponent<UIPanel>().alpha < 1f);   // fading in
        Run("frames 15");
        Assert.Equal(1f, tip.GetComponent<UIPanel>().alpha);

        Run("send UI/Hide OnTooltip false", "frames 1");
        // Ending the hover must remove the tooltip object entirely, not just hide it.
        Assert.Equal(0, Find("UI/Hide").transform.childCount);
    }

    class TooltipListener : MonoBehaviour
    {
        public readonly List<string> heard = new List<string>();
        void Awake()
        {
            // Awake runs during AddComponent, so the listener observes both notifications before
            // the pin sends anything.
            NotificationCenter.DefaultCenter().AddObserver(this, "ShowTooltip");
            NotificationCenter.DefaultCenter().AddObserver(this, "HideTooltip");
        }
        void ShowTooltip(Notification n) { heard.Add("show " + n.data); }
        void HideTooltip() { heard.Add("hide"); }
    }

    [Fact]
    public void APinAsksForItsLandmarksTooltipByName()
    {
        if (Isolated()) return;
        var heard = new GameObject("Listener").AddComponent<TooltipListener>().heard;
        Run("new Landmark_Apex/Pin", "add Landmark_Apex/Pin ForwardTooltipMessage_Pin", "frames 1",
            "send Landmark_Apex/Pin OnTooltip true", "send Landmark_Apex/Pin OnTooltip false");
        // The show carries the pin's parent name "Landmark_Apex", not the pin's own name.
        Assert.Equal(new[] { "show Landmark_Apex", "hide" }, heard);
    }
}
