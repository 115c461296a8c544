using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J63 Slide card editor: the card's mode buttons, Apply, Delete, the details arrow and the labels toggle.
public class SlideCardTests : PresenterScene
{
    static readonly string[] Modes = { "Snapshot", "LabelMatch", "Assembly", "ObjectPick", "MultipleChoice" };

    /// <summary>The editing parts of the slide card prefab: the mode bar with its indicator, the mode icon, a panel
    /// per mode in the details, the details arrow, the labels toggle, Apply and Delete.</summary>
    void CardEditor()
    {
        Run("new Slide/Mode/Indicator", "add Slide/Mode SlideUI_Mode", "set Slide/Mode SlideUI_Mode.indicator #Slide/Mode/Indicator");
        for (int i = 0; i < Modes.Length; i++)
        {
            string b = "Slide/Mode/" + Modes[i];
            Button(b, "Slide/Mode", "ClickOn" + Modes[i]);
            Run("add " + b + " SetAllButtonsEnabledState", "set " + b + " Transform.localPosition " + (20 * i) + ",0,0");
        }
        Run("set Slide/Mode SlideUI_Mode.buttons " + string.Join(";", Modes.Select(m => "#Slide/Mode/" + m)));

        Run("add Slide/Icon UIWidget");
        foreach (string icon in Modes.Concat(new[] { "Gauge" })) Run("new Slide/Icon/" + icon);
        Run("add Slide/Icon/Gauge UISprite", "add Slide/Icon SlideUI_HandleIcons",
            "set Slide/Icon SlideUI_HandleIcons.snapshotIcon #Slide/Icon/Snapshot",
            "set Slide/Icon SlideUI_HandleIcons.labelMatchIcon #Slide/Icon/LabelMatch",
            "set Slide/Icon SlideUI_HandleIcons.assemblyIcon #Slide/Icon/Assembly",
            "set Slide/Icon SlideUI_HandleIcons.objectPickIcon #Slide/Icon/ObjectPick",
            "set Slide/Icon SlideUI_HandleIcons.multipleChoiceIcon #Slide/Icon/MultipleChoice",
            "set Slide/Icon SlideUI_HandleIcons.gauge #Slide/Icon/Gauge");

        Run("add Slide/Details UIWidget", "add Slide/Details NestedExpando", "add Slide/Details SlideUI_DetailsPanel");
        for (int i = 0; i < Modes.Length; i++)
            Run("add Slide/Details/" + Modes[i] + "Panel UIWidget", "add Slide/Details/" + Modes[i] + "Panel NestedExpando",
                "add Slide/Details/" + Modes[i] + "Panel SlideUI_ModeContent",
                "set Slide/Details/" + Modes[i] + "Panel SlideUI_ModeContent.myMode " + (PresenterSlide.Mode)i);
        Run("new Slide/Arrow", "add Slide/Arrow BoxCollider", "add Slide/Arrow SlideUI_MoreArrow");

        Run("new Slide/Details/Labels/Icon", "add Slide/Details/Labels/Icon UISprite", "add Slide/Details/Labels/Text UILabel",
            "add Slide/Details/Labels SlideUI_LabelToggle",
            "set Slide/Details/Labels SlideUI_LabelToggle.myIcon #Slide/Details/Labels/Icon",
            "set Slide/Details/Labels SlideUI_LabelToggle.myLabel #Slide/Details/Labels/Text",
            "set Slide/Details/Labels SlideUI_LabelToggle.iconColor_enabled 0,1,0",
            "set Slide/Details/Labels SlideUI_LabelToggle.iconColor_disabled 1,0,0");
        Button("Slide/Details/Labels/Toggle", "Slide/Details/Labels", "ClickOnToggle");
        Button("Slide/Apply", "Slide", "ClickOnApply");
        Button("Slide/Delete", "Slide", "ClickOnDelete");
    }

    // A listener for what the card posts.
    class Listener : MonoBehaviour
    {
        public int applied;
        void Start() { NotificationCenter.DefaultCenter().AddObserver(this, "CurrentStateAppliedToSlide"); }
        void CurrentStateAppliedToSlide() { applied++; }
    }

    static string[] ShownPanels(Transform card)
    {
        return card.Find("Details").GetComponentsInChildren<SlideUI_ModeContent>().Select(c => c.name).ToArray();
    }

    [Fact]
    public void TheModeButtonsSetTheModeApplyStoresTheSceneAndDeleteRemovesTheSlide()
    {
        if (Isolated()) return;
        Scene();
        Slides();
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
        Run("send \"" + Strip + "/Slide(Clone)/Arrow\" OnClick", "frames 1");
        Assert.True(card.Find("Details").GetComponent<NestedExpando>().isExpanded);
        Assert.Equal(new[] { "SnapshotPanel" }, ShownPanels(card));

        Run("send \"" + Strip + "/Slide(Clone)/Mode/LabelMatch\" OnClick", "wait 1");
        Assert.Equal(PresenterSlide.Mode.labelMatch, slide.mode);
        Assert.Equal(new[] { "LabelMatchPanel" }, ShownPanels(card));
        Assert.True(card.Find("Icon/LabelMatch").gameObject.activeSelf);
        Assert.False(card.Find("Icon/Snapshot").gameObject.activeSelf);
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
        Assert.Equal(Bone1, Assert.Single(slide.myState.positionAndOrientations).objectID);
        Assert.Equal(1, listener.applied);

        Run("send \"" + Strip + "/Slide(Clone)/Delete\" OnClick", "frames 2");
        Assert.True(slide == null, "the slide is gone");
        Assert.Equal(0, PresenterController.use.slideCount);
        NoExceptions();
    }
}
