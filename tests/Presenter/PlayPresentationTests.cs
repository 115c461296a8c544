/*
 * Drives the viewer that plays a presentation. ViewerPrefab builds a ViewerInterface prefab with
 * its containers, labels and six buttons, and wires each PlayPresentationViewController field from
 * a "field=path" pair. It registers the prefab and gives the presenter tab a Play button. After
 * Play switches to viewer mode, each test posts PlayPresenterMode to start. It then reads the
 * viewer instance under HUD through paths made with Viewer. The first test times auto-play through
 * four slides and its stop on a quiz slide; the second steps by hand and checks the loop and the
 * completed feedback.
 */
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
    /// <summary>
    /// V is the prefab being built; Viewer is the instance of it that appears under HUD.
    /// </summary>
    const string V = "Prefabs/ViewerInterface";
    const string Viewer = "HUD/ViewerInterface(Clone)";

    /// <summary>The viewer prefab (Resources "ViewerInterface"): its bars, labels, feedbacks and buttons; and the
    /// presenter tab's Play button.</summary>
    void ViewerPrefab()
    {
        Run("add " + V + "/Lower UIWidget", "add " + V + "/Upper UILabel", "add " + V + "/Lower/Spinner UISprite",
            "add " + V + "/Lower/Index UILabel", "add " + V + "/Upper/Title UILabel", "add " + V + "/Score/Score UILabel",
            "add " + V + "/Score/Time UILabel", "add " + V + "/Score/Correct UILabel", "add " + V + "/Score/Incorrect UILabel",
            "add " + V + "/Score UIWidget", "add " + V + "/LowerRight UIWidget", "add " + V + "/LowerRight/Assembly UIWidget",
            "add " + V + "/LowerRight/Quiz UIWidget", "add " + V + "/LowerRight/Completed UIWidget",
            "add " + V + " PlayPresentationViewController");
        var sets = new List<string>
        {
            "lowerContainer=Lower", "upperLabel=Upper", "spinnerInlay=Lower/Spinner", "slideIndex=Lower/Index", "titleBar=Upper/Title",
            "scoreLbl=Score/Score", "timeLbl=Score/Time", "correctLbl=Score/Correct", "incorrectLbl=Score/Incorrect", "scoreContainer=Score",
            "lowerRightContainer=LowerRight", "assemblyFeedback=LowerRight/Assembly", "quizFeedback=LowerRight/Quiz",
            "completedFeedback=LowerRight/Completed",
        };
        // Each button's click goes to the controller's handler of the same name, for example Next
        // to ClickOnNext.
        foreach (string b in new[] { "Loop", "StartOver", "Next", "Previous", "PlayPause", "Close" }) Button(V + "/Lower/" + b, V, "ClickOn" + b);
        sets.AddRange(new[] { "loopBtn=Lower/Loop", "startOverBtn=Lower/StartOver", "nextBtn=Lower/Next", "prevBtn=Lower/Previous", "playBtn=Lower/PlayPause" });
        // Each pair is split at '=': the left side names the controller field, the right side the
        // path under V. For example, "slideIndex=Lower/Index" sets slideIndex to
        // Prefabs/ViewerInterface/Lower/Index.
        foreach (string s in sets)
            Run("set " + V + " PlayPresentationViewController." + s.Split('=')[0] + " #" + V + "/" + s.Split('=')[1]);
        // The prefab is registered as ViewerInterface, the name its instance
        // "ViewerInterface(Clone)" comes from.
        Run("prefab " + V + " ViewerInterface");
        Run("add \"UI Root/PresenterTab\" PresenterTab_ViewController");
        Button("UI Root/PresenterTab/Play", "UI Root/PresenterTab", "ClickOnPlayViewer");
    }

    string Label(string path) { return Get<UILabel>(Viewer + "/" + path).text; }

    [Fact]
    public void PlayShowsTheSlidesFromTheFirstOneAfterAnotherAndPausesOnAQuiz()
    {
        if (Isolated()) return;
        Scene();
        ViewerPrefab();
        Load();
        OrbitTool();
        // Three new slides plus the first make four, as the "1 / 4" index shows.
        for (int i = 1; i < 4; i++) Post("ClickOnMakeNewSlide", i);
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        for (int i = 0; i < 4; i++) slides[i].GetComponent<SlideUI_ManageUI>().title = "Part " + (i + 1);
        // The last slide is a quiz, which auto-play must stop on.
        slides[3].GetComponent<SlideUI_ManageUI>().mode = PresenterSlide.Mode.labelMatch;
        Assert.True(PresenterController.use.isEditing);

        // Play leaves editing and switches into viewer mode within one frame.
        Run("send \"UI Root/PresenterTab/Play\" OnClick", "frames 1");
        Assert.True(ViewerEditorController.use.isInViewerMode);
        Assert.False(PresenterController.use.isEditing);
        Post("PlayPresenterMode");   // what the viewer's button would post: nothing in the code posts it
        Run("frames 2");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);
        // The index reads the focused slide's number over the slide count.
        Assert.Equal("1 / 4", Label("Lower/Index"));
        Assert.True(UI_RadioButton.GetButtonState("Pan"));
        // The title shows about a second after play starts.
        Run("wait 1.1");
        Assert.Equal("Part 1", Label("Upper/Title"));

        // each slide's transition (2 s), then a pause (2 s), then the next
        Run("wait 3");
        // 4.1 s after the start, past the 2 s transition and 2 s pause, the second slide shows.
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Assert.Equal("2 / 4", Label("Lower/Index"));
        Run("wait 4");
        Assert.Same(slides[2], PresenterController.use.focusedSlide);
        Run("wait 4");
        Assert.Same(slides[3], PresenterController.use.focusedSlide);
        Run("wait 6");   // the quiz waits for the user
        Assert.Same(slides[3], PresenterController.use.focusedSlide);
        // While the quiz waits, its feedback is fully shown and Next is disabled.
        Assert.True(Get<UIWidget>(Viewer + "/LowerRight/Quiz").alpha > 0.99f);
        Assert.False(Get<UIButton>(Viewer + "/Lower/Next").isEnabled);

        Run("send \"" + Viewer + "/Lower/StartOver\" OnClick", "wait 6");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);   // start over does not play on
        Run("send \"" + Viewer + "/Lower/Close\" OnClick", "wait 1");
        // Close removes the viewer instance from the scene.
        Assert.True(GameObject.Find("ViewerInterface(Clone)") == null);
        NoExceptions();
    }

    [Fact]
    public void NextPreviousAndLoopStepByHandAndTheEndShowsComplete()
    {
        if (Isolated()) return;
        Scene();
        ViewerPrefab();
        Load();
        Post("ClickOnMakeNewSlide", 1);
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        Run("send \"UI Root/PresenterTab/Play\" OnClick", "frames 1");
        Post("PlayPresenterMode");
        Run("frames 2");
        // On the first slide Previous is disabled.
        Assert.False(Get<UIButton>(Viewer + "/Lower/Previous").isEnabled);

        Run("send \"" + Viewer + "/Lower/Next\" OnClick", "wait 3");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Assert.False(Get<UIButton>(Viewer + "/Lower/Next").isEnabled);   // the last slide, no loop
        Assert.True(Get<UIButton>(Viewer + "/Lower/Previous").isEnabled);
        Run("send \"" + Viewer + "/Lower/Previous\" OnClick", "wait 3");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);

        // looping, play runs on from the last slide to the first
        Run("send \"" + Viewer + "/Lower/Loop\" OnClick", "send \"" + Viewer + "/Lower/PlayPause\" OnClick", "wait 2.1");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Run("wait 4");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);

        // without the loop, play stops at the end and shows the presentation complete
        Run("send \"" + Viewer + "/Lower/Loop\" OnClick", "wait 4");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Run("wait 5");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Assert.Equal("Play", Get<UIButton>(Viewer + "/Lower/PlayPause").normalSprite);
        Assert.True(Get<UIWidget>(Viewer + "/LowerRight/Completed").alpha > 0.99f);
        NoExceptions();
    }
}
