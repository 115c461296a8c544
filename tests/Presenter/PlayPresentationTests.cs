using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J72 Play the presentation: the presenter tab's Play switches to the viewer; the viewer prefab shows the slides one
// after another, pausing on quiz slides.
public class PlayPresentationTests : PresenterScene
{
    const string Viewer = "HUD/ViewerInterface(Clone)";

    string Label(string path) { return Get<UILabel>(Viewer + "/" + path).text; }

    [Fact]
    public void PlayShowsTheSlidesFromTheFirstOneAfterAnotherAndPausesOnAQuiz()
    {
        if (Isolated()) return;
        Scene();
        Load();
        OrbitTool();
        for (int i = 1; i < 4; i++) AddSlide();
        List<PresenterSlide> slides = SlidesInOrder();
        for (int i = 0; i < 4; i++) slides[i].GetComponent<SlideUI_ManageUI>().title = "Part " + (i + 1);
        slides[3].GetComponent<SlideUI_ManageUI>().mode = PresenterSlide.Mode.labelMatch;
        Assert.True(PresenterController.use.isEditing);

        Tap("UI Root/PresenterTab/Play");
        Assert.True(ViewerEditorController.use.isInViewerMode);
        Assert.False(PresenterController.use.isEditing);
        Post("PlayPresenterMode");   // what the viewer's button would post: nothing in the code posts it
        Run("frames 2");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);
        Assert.Equal("1 / 4", Label("Lower/Index"));
        Assert.True(UI_RadioButton.GetButtonState("Pan"));
        Run("wait 1.1");
        Assert.Equal("Part 1", Label("Upper/Title"));

        // each slide's transition (2 s), then a pause (2 s), then the next
        Run("wait 3");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Assert.Equal("2 / 4", Label("Lower/Index"));
        Run("wait 4");
        Assert.Same(slides[2], PresenterController.use.focusedSlide);
        Run("wait 4");
        Assert.Same(slides[3], PresenterController.use.focusedSlide);
        Run("wait 6");   // the quiz waits for the user
        Assert.Same(slides[3], PresenterController.use.focusedSlide);
        Assert.True(Get<UIWidget>(Viewer + "/LowerRight/Quiz").alpha > 0.99f);
        Assert.False(Get<UIButton>(Viewer + "/Lower/Next").isEnabled);

        Click(Viewer + "/Lower/StartOver");
        Run("wait 6");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);   // start over does not play on
        Click(Viewer + "/Lower/Close");
        Run("wait 1");
        Assert.True(GameObject.Find("ViewerInterface(Clone)") == null);
        NoExceptions();
    }

    [Fact]
    public void NextPreviousAndLoopStepByHandAndTheEndShowsComplete()
    {
        if (Isolated()) return;
        Scene();
        Load();
        AddSlide();
        List<PresenterSlide> slides = SlidesInOrder();
        Tap("UI Root/PresenterTab/Play");
        Post("PlayPresenterMode");
        Run("frames 2");
        Assert.False(Get<UIButton>(Viewer + "/Lower/Previous").isEnabled);

        Click(Viewer + "/Lower/Next");
        Run("wait 3");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Assert.False(Get<UIButton>(Viewer + "/Lower/Next").isEnabled);   // the last slide, no loop
        Assert.True(Get<UIButton>(Viewer + "/Lower/Previous").isEnabled);
        Click(Viewer + "/Lower/Previous");
        Run("wait 3");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);

        // looping, play runs on from the last slide to the first
        Click(Viewer + "/Lower/Loop");
        Click(Viewer + "/Lower/PlayPause");
        Run("wait 2.1");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Run("wait 4");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);

        // without the loop, play stops at the end and shows the presentation complete
        Click(Viewer + "/Lower/Loop");
        Run("wait 4");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Run("wait 5");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Assert.Equal("Play", Get<UIButton>(Viewer + "/Lower/PlayPause").normalSprite);
        Assert.True(Get<UIWidget>(Viewer + "/LowerRight/Completed").alpha > 0.99f);
        NoExceptions();
    }
}
