/*
 * Tests how the presenter's slides are made, replaced and reordered. The nested Mechanism answers
 * the presenter's request for variables with a fixed string, which shows that a new slide records
 * them. A posted list of three version-1 slide records, given out of index order, must be rebuilt
 * in index order. Along the way, the old assembly flag and quiz entries become the assembly and
 * label-match modes. The last test drives the mouse with a long press, a drag down in small steps
 * and a release, then checks the card order and each slide's stored index.
 */
using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J61 Slide list: the presenter makes the first slide itself, the strip's Add a new slide from the current scene, and
// the slides of a list; a long press drags a card to a new place (J237).
public class SlideListTests : PresenterScene
{
    // Stands where a mechanism goes: asked for its variables, it hands them to the presenter.
    class Mechanism : MonoBehaviour
    {
        /// <summary>
        /// Answers the request by calling SubmitInteractiveVariables at once, inside the handler,
        /// so the variables reach the slide being built.
        /// </summary>
        void Start() { NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide"); }
        void SubmitVariablesForPresentationSlide() { PresenterController.use.SubmitInteractiveVariables("Gear\t60"); }
    }

    [Fact]
    public void ANewSlideHoldsTheSceneAndTheMechanismVariablesAndIsFocused()
    {
        if (Isolated()) return;
        Scene();
        Load();
        // Load alone makes one slide, with no poses, both bones active and an empty variable
        // string.
        PresenterSlide first = Assert.Single(PresenterController.use.slides);
        Assert.Empty(first.myState.positionAndOrientations);
        // The order of activeObjects is not fixed, so the IDs are sorted before they are compared.
        Assert.Equal(new[] { Bone1, Bone2 }, first.myState.activeObjects.OrderBy(id => id));
        Assert.Equal(string.Empty, first.interactionVaraibles);

        Run("new Gearbox");
        // Without this responder, the new slide's variable string would have no source.
        Find("Gearbox").AddComponent<Mechanism>();
        // Moving Bone1 and colouring Bone2 red gives the new slide exactly one pose and one
        // appearance to record.
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone1, new Vector3(-1f, 2f, 0f), Quaternion.identity));
        AppearanceController.use.SetColor(Color.red, new List<GameObject> { Anatomy(Bone2) });
        // Two frames let the Mechanism's Start run, so its observer is registered before AddSlide
        // asks for variables.
        Run("frames 2");
        AddSlide();

        PresenterSlide slide = PresenterController.use.focusedSlide;
        Assert.NotSame(first, slide);
        // The new slide follows the first one, which is at index 0.
        Assert.Equal(1, slide.index);
        Assert.Equal(2, PresenterController.use.slideCount);
        Assert.Equal(Bone1, Assert.Single(slide.myState.positionAndOrientations).objectID);
        Assert.Equal(Color.red, Assert.Single(slide.myState.appearances).color);
        Assert.Equal("Gear\t60", slide.interactionVaraibles);
        // A new slide gets a speed of 0.5 and snapshot mode.
        Assert.Equal(0.5f, slide.slideSpeed);
        Assert.Equal(PresenterSlide.Mode.snapshot, slide.mode);
        // The new slide is last, so it has no next slide and its previous slide is the first one.
        Assert.Null(PresenterController.use.nextSlide);
        Assert.Same(first, PresenterController.use.previousSlide);
        NoExceptions();
    }

    [Fact]
    public void ASlideListReplacesTheSlidesInIndexOrderAndTurnsOldQuizAndAssemblySlidesIntoModes()
    {
        if (Isolated()) return;
        Scene();
        Load();
        PresenterSlide old = PresenterController.use.firstSlide;

        // The records are posted as plain, assembly, quiz with indexes 2, 0 and 1, so index order
        // gives Build it, Name it, Review.
        var plain = new PresenterSlideData_v1 { index = 2, title = "Review" };
#pragma warning disable 612, 618
        var assembly = new PresenterSlideData_v1 { index = 0, title = "Build it", assemblySlide = true };
#pragma warning restore 612, 618
        // Each of the two poses becomes one assembly detail holding one ID, in the order Bone1,
        // Bone2.
        assembly.slideState.positionAndOrientations.Add(new PositionAndOrientationData(Bone1, new Vector3(-1f, 3f, 0f), Quaternion.identity));
        assembly.slideState.positionAndOrientations.Add(new PositionAndOrientationData(Bone2, new Vector3(1f, 3f, 0f), Quaternion.identity));
        var quiz = new PresenterSlideData_v1 { index = 1, title = "Name it" };
        // This quiz entry becomes a single label match with the label Nasion and one correct
        // landmark at frame 3.
        quiz.slideState.quizData.Add(new QuizData { buttonText = "Nasion", landmarkData = new LandmarkData { parentObjectID = Bone1, frame = 3 } });
        Post("SetSlideList", new List<PresenterSlideData_v1> { plain, assembly, quiz });
        Run("wait 1");

        // Setting a list destroys the slides that were already there.
        Assert.True(old == null, "the old slide is gone");
        List<PresenterSlide> slides = SlidesInOrder();
        Assert.Equal(new[] { "Build it", "Name it", "Review" }, slides.Select(s => s.title));
        Assert.Equal(new[] { PresenterSlide.Mode.assembly, PresenterSlide.Mode.labelMatch, PresenterSlide.Mode.snapshot }, slides.Select(s => s.mode));
        Assert.Equal(new[] { Bone1, Bone2 }, slides[0].assemblyModeData.details.Select(d => Assert.Single(d.myIds)));
        // Slides converted to assembly or label-match mode have their labels turned off.
        Assert.False(slides[0].labelsAreEnabled);
        LabelMatchModeData.MatchData match = Assert.Single(slides[1].labelMatchModeData.data);
        Assert.Equal("Nasion", match.label);
        Assert.Equal(3, Assert.Single(match.correctLandmarks).frame);
        // After conversion, the quiz data is no longer kept in the slide's state.
        Assert.Empty(slides[1].myState.quizData);
        Assert.False(slides[1].labelsAreEnabled);
        NoExceptions();
    }

    [Fact]
    public void ALongPressDragsACardDownPastTheNextAndItsSlideTakesThatPlace()
    {
        if (Isolated()) return;
        List<PresenterSlide> slides = ThreeSlides();
        Vector3 at = Place(slides[0].gameObject);
        // Holding the press for half a second starts a drag, which places a SlideDrag clone under
        // the strip.
        Run("mouse " + F(at.x) + " " + F(at.y) + " 0 down", "wait 0.5");
        Assert.True(Exists(Strip + "/SlideDrag(Clone)"));
        // Unity's screen y grows upwards, so subtracting moves the pointer down, in 10-pixel steps
        // to 110 pixels below the card.
        for (int dy = 10; dy <= 110; dy += 10) Run("mouse " + F(at.x) + " " + F(at.y - dy));
        Run("mouse " + F(at.x) + " " + F(at.y - 110) + " 0 up", "wait 1");

        // The first card has passed the second, so the order is 1, 0, 2, and the moved slide's
        // stored index becomes 1.
        Assert.Equal(new[] { slides[1], slides[0], slides[2] }, SlidesInOrder());
        Assert.Equal(1, slides[0].myData.index);
        Assert.False(Exists(Strip + "/SlideDrag(Clone)"));
        // The press ended as a drag, so focus stays on the slide that had it before.
        Assert.Same(slides[2], PresenterController.use.focusedSlide);   // a drag is no click
        NoExceptions();
    }
}
