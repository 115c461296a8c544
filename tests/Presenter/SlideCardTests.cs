/*
 * Builds the editing parts of the slide card prefab and drives them on the first slide. The arrow
 * expands the details to the panel of the current mode. A mode button changes the slide's mode,
 * panel, icon and indicator, and disables its own button. The labels toggle turns the slide's
 * labels off. Apply stores the current scene in the slide and posts CurrentStateAppliedToSlide.
 * Delete removes the slide. Each button's UIButtonMessage sends a named function to the mode bar,
 * the labels toggle or the card root.
 */
using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J63 Slide card editor: the card's mode buttons, Apply, Delete, the details arrow and the labels toggle.
public class SlideCardTests : PresenterScene
{
    /// <summary>
    /// Index i is cast to PresenterSlide.Mode for the i-th details panel and sets the i-th button's
    /// x offset, so this order has to follow that enum.
    /// </summary>
    static readonly string[] Modes = { "Snapshot", "LabelMatch", "Assembly", "ObjectPick", "MultipleChoice" };

    /// <summary>The editing parts of the slide card prefab: the mode bar with its indicator, the mode icon, a panel
    /// per mode in the details, the details arrow, the labels toggle, Apply and Delete.</summary>
    void CardEditor()
    {
        // The mode bar holds an indicator and one button per mode. Each button sends ClickOn plus
        // its mode name to SlideUI_Mode.
        Run("new Prefabs/Slide/Mode/Indicator", "add Prefabs/Slide/Mode SlideUI_Mode", "set Prefabs/Slide/Mode SlideUI_Mode.indicator #Prefabs/Slide/Mode/Indicator");
        for (int i = 0; i < Modes.Length; i++)
        {
            string b = "Prefabs/Slide/Mode/" + Modes[i];
            Button(b, "Prefabs/Slide/Mode", "ClickOn" + Modes[i]);
            // Buttons are 20 apart in x. LabelMatch, at index 1, sits at 20, which is where the
            // indicator is expected once it is chosen.
            Run("add " + b + " SetAllButtonsEnabledState", "set " + b + " Transform.localPosition " + (20 * i) + ",0,0");
        }
        // The buttons list is passed as semicolon-separated references, in Modes order.
        Run("set Prefabs/Slide/Mode SlideUI_Mode.buttons " + string.Join(";", Modes.Select(m => "#Prefabs/Slide/Mode/" + m)));

        Run("add Prefabs/Slide/Icon UIWidget");
        foreach (string icon in Modes.Concat(new[] { "Gauge" })) Run("new Prefabs/Slide/Icon/" + icon);
        // One icon object per mode plus a gauge sprite, all wired into SlideUI_HandleIcons.
        Run("add Prefabs/Slide/Icon/Gauge UISprite", "add Prefabs/Slide/Icon SlideUI_HandleIcons",
            "set Prefabs/Slide/Icon SlideUI_HandleIcons.snapshotIcon #Prefabs/Slide/Icon/Snapshot",
            "set Prefabs/Slide/Icon SlideUI_HandleIcons.labelMatchIcon #Prefabs/Slide/Icon/LabelMatch",
            "set Prefabs/Slide/Icon SlideUI_HandleIcons.assemblyIcon #Prefabs/Slide/Icon/Assembly",
            "set Prefabs/Slide/Icon SlideUI_HandleIcons.objectPickIcon #Prefabs/Slide/Icon/ObjectPick",
            "set Prefabs/Slide/Icon SlideUI_HandleIcons.multipleChoiceIcon #Prefabs/Slide/Icon/MultipleChoice",
            "set Prefabs/Slide/Icon SlideUI_HandleIcons.gauge #Prefabs/Slide/Icon/Gauge");

        // The details hold one expandable panel per mode, each tagged with its mode through
        // SlideUI_ModeContent.myMode.
        Run("add Prefabs/Slide/Details UIWidget", "add Prefabs/Slide/Details NestedExpando", "add Prefabs/Slide/Details SlideUI_DetailsPanel");
        for (int i = 0; i < Modes.Length; i++)
            Run("add Prefabs/Slide/Details/" + Modes[i] + "Panel UIWidget", "add Prefabs/Slide/Details/" + Modes[i] + "Panel NestedExpando",
                "add Prefabs/Slide/Details/" + Modes[i] + "Panel SlideUI_ModeContent",
                "set Prefabs/Slide/Details/" + Modes[i] + "Panel SlideUI_ModeContent.myMode " + (PresenterSlide.Mode)i);
        Run("new Prefabs/Slide/Arrow", "add Prefabs/Slide/Arrow BoxCollider", "add Prefabs/Slide/Arrow SlideUI_MoreArrow");

        // The labels part colours its icon green when labels are on and red when they are off. Its
        // text label shows the state.
        Run("new Prefabs/Slide/Details/Labels/Icon", "add Prefabs/Slide/Details/Labels/Icon UISprite", "add Prefabs/Slide/Details/Labels/Text UILabel",
            "add Prefabs/Slide/Details/Labels SlideUI_LabelToggle",
            "set Prefabs/Slide/Details/Labels SlideUI_LabelToggle.myIcon #Prefabs/Slide/Details/Labels/Icon",
            "set Prefabs/Slide/Details/Labels SlideUI_LabelToggle.myLabel #Prefabs/Slide/Details/Labels/Text",
            "set Prefabs/Slide/Details/Labels SlideUI_LabelToggle.iconColor_enabled 0,1,0",
            "set Prefabs/Slide/Details/Labels SlideUI_LabelToggle.iconColor_disabled 1,0,0");
        Button("Prefabs/Slide/Details/Labels/Toggle", "Prefabs/Slide/Details/Labels", "ClickOnToggle");
        Button("Prefabs/Slide/Apply", "Prefabs/Slide", "ClickOnApply");
        Button("Prefabs/Slide/Delete", "Prefabs/Slide", "ClickOnDelete");
    }

    // A listener for what the card posts.
    class Listener : MonoBehaviour
    {
        /// <summary>
        /// Counts CurrentStateAppliedToSlide notifications.
        /// </summary>
        public int applied;
        void Start() { NotificationCenter.DefaultCenter().AddObserver(this, "CurrentStateAppliedToSlide"); }
        void CurrentStateAppliedToSlide() { applied++; }
    }

    /// <summary>
    /// GetComponentsInChildren skips inactive objects by default, so this returns the names of the
    /// mode panels that are showing.
    /// </summary>
    static string[] ShownPanels(Transform card)
    {
        return card.Find("Details").GetComponentsInChildren<SlideUI_ModeContent>().Select(c => c.name).ToArray();
    }

    [Fact]
    public void TheModeButtonsSetTheModeApplyStoresTheSceneAndDeleteRemovesTheSlide()
    {
        if (Isolated()) return;
        Scene();
        CardEditor();
        Run("new Listener");
        Listener listener = Find("Listener").AddComponent<Listener>();
        Load();
        PresenterSlide slide = PresenterController.use.firstSlide;
        ClickUI(slide.gameObject);
        Transform card = slide.transform;
        Assert.True(card.Find("Icon/Snapshot").gameObject.activeSelf);

        // the arrow opens the details: the snapshot panel shows
        Assert.False(card.Find("Details").GetComponent<NestedExpando>().isExpanded);
        // The clicks go to the card instance under the strip, not to the prefab.
        Run("send \"" + Strip + "/Slide(Clone)/Arrow\" OnClick", "frames 1");
        Assert.True(card.Find("Details").GetComponent<NestedExpando>().isExpanded);
        Assert.Equal(new[] { "SnapshotPanel" }, ShownPanels(card));

        Run("send \"" + Strip + "/Slide(Clone)/Mode/LabelMatch\" OnClick", "wait 1");
        Assert.Equal(PresenterSlide.Mode.labelMatch, slide.mode);
        Assert.Equal(new[] { "LabelMatchPanel" }, ShownPanels(card));
        Assert.True(card.Find("Icon/LabelMatch").gameObject.activeSelf);
        Assert.False(card.Find("Icon/Snapshot").gameObject.activeSelf);
        // LabelMatch is index 1, so the indicator moves to x = 20. The chosen mode's button is
        // disabled, while Snapshot's stays enabled.
        Assert.Equal(20f, card.Find("Mode/Indicator").localPosition.x);
        Assert.False(card.Find("Mode/LabelMatch").GetComponent<UIButton>().isEnabled);
        Assert.True(card.Find("Mode/Snapshot").GetComponent<UIButton>().isEnabled);

        // the toggle turns the slide's labels off
        Run("send \"" + Strip + "/Slide(Clone)/Details/Labels/Toggle\" OnClick", "wait 1");
        Assert.False(slide.labelsAreEnabled);
        Assert.Equal("Labels are disabled", card.Find("Details/Labels/Text").GetComponent<UILabel>().text);
        Assert.Equal(Color.red, card.Find("Details/Labels/Icon").GetComponent<UISprite>().color);

        // Apply stores the scene as it is now
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone1, new Vector3(-1f, 2f, 0f), Quaternion.identity));
        Run("send \"" + Strip + "/Slide(Clone)/Apply\" OnClick", "frames 1");
        // After Apply the slide's state holds exactly one position, Bone1's, and the listener has
        // heard one apply.
        Assert.Equal(Bone1, Assert.Single(slide.myState.positionAndOrientations).objectID);
        Assert.Equal(1, listener.applied);

        Run("send \"" + Strip + "/Slide(Clone)/Delete\" OnClick", "frames 2");
        // Unity's overloaded == makes a destroyed slide compare equal to null, which is how its
        // removal is checked.
        Assert.True(slide == null, "the slide is gone");
        Assert.Equal(0, PresenterController.use.slideCount);
        NoExceptions();
    }
}
