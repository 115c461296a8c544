/*
 * Checks each control of a slide card in turn on the presenter's first slide: the details arrow,
 * the LabelMatch mode button, the labels toggle, Store and Delete. A Listener counts
 * CurrentStateAppliedToSlide posts so the test can see that Store announces itself. After each tap
 * the test reads both the slide's fields and the card's widgets. Bone1 is moved before Store so
 * the stored state has something to hold. Delete runs last because it destroys the slide that
 * every earlier check reads.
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
    // A listener for what the card posts.
    class Listener : MonoBehaviour
    {
        /// <summary>
        /// Only Store posts in this test, so the count should be exactly one afterwards.
        /// </summary>
        public int applied;
        /// <summary>
        /// The observer is registered in Start, so the component has to be in place before Load and
        /// the taps for it to hear Store.
        /// </summary>
        void Start() { NotificationCenter.DefaultCenter().AddObserver(this, "CurrentStateAppliedToSlide"); }
        void CurrentStateAppliedToSlide() { applied++; }
    }

    /// <summary>
    /// GetComponentsInChildren skips inactive objects by default, so this lists only the mode
    /// panels on show.
    /// </summary>
    static string[] ShownPanels(Transform card)
    {
        return card.Find("Details/Modes").GetComponentsInChildren<SlideUI_ModeContent>().Select(c => c.name).ToArray();
    }

    [Fact]
    public void TheModeButtonsSetTheModeApplyStoresTheSceneAndDeleteRemovesTheSlide()
    {
        if (Isolated()) return;
        Scene();
        Run("new Listener");
        // The component is added in code to the object the command made, so the test holds a
        // reference and can read its count.
        Listener listener = Find("Listener").AddComponent<Listener>();
        Load();
        PresenterSlide slide = PresenterController.use.firstSlide;
        Tap(slide);
        Transform card = slide.transform;
        // Before any mode is chosen, the card's icon shows snapshot mode.
        Assert.True(card.Find("Icon/Snapshot").gameObject.activeSelf);

        // the arrow opens the details: the snapshot panel shows
        Assert.False(card.Find("Details").GetComponent<NestedExpando>().isExpanded);
        Details(slide);
        Assert.True(card.Find("Details").GetComponent<NestedExpando>().isExpanded);
        Assert.Equal(new[] { "Snapshot" }, ShownPanels(card));

        Tap(slide, "Details/Mode/LabelMatch");
        Run("wait 1");
        Assert.Equal(PresenterSlide.Mode.labelMatch, slide.mode);
        Assert.Equal(new[] { "LabelMatch" }, ShownPanels(card));
        Assert.True(card.Find("Icon/LabelMatch").gameObject.activeSelf);
        Assert.False(card.Find("Icon/Snapshot").gameObject.activeSelf);
        // The indicator moves under the chosen mode button; for LabelMatch its local x is -40.
        Assert.Equal(-40f, card.Find("Details/Mode/Indicator").localPosition.x);
        // The chosen mode's button is disabled and the other mode buttons stay enabled.
        Assert.False(card.Find("Details/Mode/LabelMatch").GetComponent<UIButton>().isEnabled);
        Assert.True(card.Find("Details/Mode/Snapshot").GetComponent<UIButton>().isEnabled);

        // the toggle turns the slide's labels off
        Tap(slide, "Details/Labels");
        Run("wait 1");
        Assert.False(slide.labelsAreEnabled);
        // Turning labels off changes the toggle's text and turns its icon red.
        Assert.Equal("Labels are disabled", card.Find("Details/Labels/Text").GetComponent<UILabel>().text);
        Assert.Equal(Color.red, card.Find("Details/Labels/Icon").GetComponent<UISprite>().color);

        // Apply stores the scene as it is now
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone1, new Vector3(-1f, 2f, 0f), Quaternion.identity));
        Tap(slide, "Store");
        // Only Bone1 was moved, and the stored state holds a single pose, Bone1's.
        Assert.Equal(Bone1, Assert.Single(slide.myState.positionAndOrientations).objectID);
        Assert.Equal(1, listener.applied);

        Tap(slide, "Delete");
        // Unity's == treats a destroyed object as null, so this checks that the card's object was
        // destroyed.
        Assert.True(slide == null, "the slide is gone");
        Assert.Equal(0, PresenterController.use.slideCount);
        NoExceptions();
    }
}
