/*
 * Tests the object-pick quiz mode from two sides. The first test uses a viewer-mode session of
 * three slides: an object pick, a landmark pick and a snapshot. It scores them by clicks in the
 * scene. The second uses the editor's card, where the pick button records which objects and
 * landmarks count as right. Each test returns early when Isolated() is true, then waits fixed
 * times for slide transitions before asserting.
 */
using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J78 Object-pick mode: a click on a listed object or landmark is right and completes the slide, anything else is
// wrong. On the card the author presses the objects and landmarks that are right.
public class ObjectPickTests : PresenterScene
{
    /// <summary>
    /// The trailing slash lets a part name be appended directly, as in Panel + "None".
    /// </summary>
    const string Panel = "Details/Modes/ObjectPick/";

    [Fact]
    public void AClickOnTheListedObjectScoresAndAnotherCostsAStar()
    {
        if (Isolated()) return;
        // Viewer mode, so the slides are played as a quiz rather than edited.
        Scene(editor: false);
        Load();
        var pick = SessionSlide(0, "Find the jaw", PresenterSlide.Mode.objectPick);
        pick.pickModeData.correctObjectIDs.Add(Bone2);
        var pin = SessionSlide(1, "Find Nasion", PresenterSlide.Mode.objectPick);
        // Nasion is both the right answer and part of the slide's own state, so its pin (frame 1,
        // found by Pin(1)) shows when this slide comes in.
        pin.pickModeData.correctLandmarks.Add(Nasion());
        pin.slideState.landmarks.Add(Nasion());
        // Replaces the slides with these three; their indices 0 to 2 fix the order SlidesInOrder
        // returns.
        Post("SetSlideList", new List<PresenterSlideData_v1> { pick, pin, SessionSlide(2) });
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        Click("UI Root/StartOver");
        Run("wait 2.5");
        PresenterSlide_ScoreKeeper score = slides[0].GetComponent<PresenterSlide_ScoreKeeper>();

        // A miss on Bone1 takes one of the three stars and leaves the slide open.
        ClickAnatomy(Bone1);
        Assert.Equal(2, score.stars);
        Assert.False(score.completed);
        ClickAnatomy(Bone2);
        Assert.True(score.completed);
        // One miss before the right click leaves 50 points, and completion moves the focus on at
        // once.
        Assert.Equal(50f, score.score);
        Assert.Same(slides[1], PresenterController.use.focusedSlide);

        // the landmark slide shows its pin; a click on the bone is wrong, on the pin right
        Run("wait 2.5");
        // On the landmark slide the bone is now wrong, so this slide also ends with two stars.
        ClickAnatomy(Bone2);
        Click(Pin(1).gameObject);
        PresenterSlide_ScoreKeeper pinScore = slides[1].GetComponent<PresenterSlide_ScoreKeeper>();
        Assert.True(pinScore.completed);
        Assert.Equal(2, pinScore.stars);
        Assert.Same(slides[2], PresenterController.use.focusedSlide);

        // on a snapshot slide clicks score nothing
        Run("wait 2.5");
        // The snapshot slide keeps all three stars after a click.
        ClickAnatomy(Bone1);
        Assert.Equal(3, slides[2].GetComponent<PresenterSlide_ScoreKeeper>().stars);
        NoExceptions();
    }

    [Fact]
    public void WithPickOnTheAuthorPressesTheRightObjectsAndLandmarksAndRemovesOneByItsRow()
    {
        if (Isolated()) return;
        Scene();
        Load();
        // Starting on Orbit makes the pick button's switch to Pan observable.
        OrbitTool();
        // Puts Nasion's pin on Bone1 so the author has a landmark to press.
        Post("RestoreLandmarks", new List<LandmarkData> { Nasion() });
        Run("wait 1.2");
        PresenterSlide slide = PresenterController.use.focusedSlide;
        Details(slide);
        // The None placeholder stays hidden until the slide's mode is object pick with nothing
        // chosen.
        Assert.False(Part(slide, Panel + "None").activeInHierarchy);
        Tap(slide, "Details/Mode/ObjectPick");
        Run("wait 1");
        Assert.True(Part(slide, Panel + "None").activeInHierarchy);

        // Pick on: the tool switches to Pan and the button turns yellow.
        Tap(slide, Panel + "PickButton");
        Assert.True(UI_RadioButton.GetButtonState("Pan"));
        Assert.Equal(new Color(1f, 1f, 0f), Part(slide, Panel + "PickButton").GetComponent<UIButton>().defaultColor);
        ClickAnatomy(Bone2);
        Click(Pin(1).gameObject);
        ClickAnatomy(Bone2);   // once only
        Assert.Equal(new[] { Bone2 }, slide.pickModeData.correctObjectIDs);
        Assert.Equal("Nasion", Assert.Single(slide.pickModeData.correctLandmarks).label);
        List<SlideUI_PickObjectLabel> rows = Part(slide, "Details/Modes/ObjectPick").GetComponentsInChildren<SlideUI_PickObjectLabel>().ToList();
        // The object row shows the object's name without the model part of its ID.
        Assert.Equal(new[] { "Bone2", "Nasion" }, rows.Select(r => r.GetComponentInChildren<UILabel>().text));
        Assert.False(Part(slide, Panel + "None").activeSelf);

        // rows[0] is the Bone2 row, so only Nasion's row is left.
        Tap(rows[0].gameObject);   // a row's click takes it out
        Assert.Empty(slide.pickModeData.correctObjectIDs);
        Assert.Single(Part(slide, "Details/Modes/ObjectPick").GetComponentsInChildren<SlideUI_PickObjectLabel>());

        // A second press turns pick off again.
        Tap(slide, Panel + "PickButton");   // pick off: presses add nothing
        ClickAnatomy(Bone1);
        Assert.Empty(slide.pickModeData.correctObjectIDs);
        NoExceptions();
    }
}
