using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J74 Scoring and score HUD: each quiz slide keeps its score, stars and time; the HUD shows the totals of the slides
// done; a completed slide leads on to the next one not done; start over sets the scores back.
public class ScoreTests : PresenterScene
{
    const string Score = "UI Root/Score";

    string Shown(string part) { return Get<UILabel>(Score + "/" + part).text; }

    [Fact]
    public void TheHudAddsUpTheQuizSlidesDoneAndStartOverClearsIt()
    {
        if (Isolated()) return;
        Scene(editor: false);
        Load();
        Post("SetSlideList", new List<PresenterSlideData_v1>
        {
            MultipleChoiceSlide(0, "Jaw", 0, "Mandible", "Femur", "Ulna"),
            MultipleChoiceSlide(1, "Arm", 2, "Femur", "Mandible", "Ulna"),
            SessionSlide(2, "The end"),
        });
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        Click("UI Root/StartOver");
        Run("wait 2.5");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);
        Assert.Equal(1f, Get<UIWidget>(Score).alpha);   // a session with quiz slides shows the score
        Assert.Equal("0", Shown("Points"));
        Assert.Equal(0f, Get<UIWidget>(Score + "/Completed").alpha);

        Click("UI Root/Answers/Answer1");       // right at once: 100 points, three stars
        Run("wait 2.5");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Click("UI Root/Answers/Answer1");       // wrong twice: 25 points left, one star
        Click("UI Root/Answers/Answer2");
        Click("UI Root/Answers/Answer3");
        Assert.Same(slides[2], PresenterController.use.focusedSlide);
        Run("wait 4");

        Assert.Equal(125, ScoreManager.use.score);
        Assert.Equal("125", Shown("Points"));
        Assert.Equal("2", Shown("Stars"));               // 3 of 3 and 1 of 3 stars: 2 of 3 on average
        Assert.Equal(new[] { 1f, 1f, 0f }, Find(Score).GetComponent<DisplayScore>().stars.Select(s => s.fillAmount));
        Assert.True(ScoreManager.use.time > 2f);
        Assert.Equal(ScoreManager.use.timeFormatted, Shown("Time"));
        Assert.True(Get<UIWidget>(Score + "/Completed").alpha > 0.99f);   // every slide done, the end slide seen

        Click("UI Root/StartOver");
        Run("wait 4");
        Assert.Equal(0, ScoreManager.use.score);
        Assert.Equal("0", Shown("Points"));
        Assert.Equal("0", Shown("Stars"));
        Assert.False(slides[1].GetComponent<PresenterSlide_ScoreKeeper>().completed);
        NoExceptions();
    }

    // PresenterController.GetNextIncompleteSlide falls back to the last slide when every other slide is done (GAPS
    // lists it as a slip; returning no slide there would make HandleComplete throw, so it stays).
    [Fact]
    public void WhenEveryOtherSlideIsDoneACompletedQuizLeadsToTheLastSlide()
    {
        if (Isolated()) return;
        Scene(editor: false);
        Load();
        Post("SetSlideList", new List<PresenterSlideData_v1>
        {
            SessionSlide(0, "Intro"),
            MultipleChoiceSlide(1, "Jaw", 0, "Mandible", "Femur", "Ulna"),
            SessionSlide(2, "Middle"),
            SessionSlide(3, "The end"),
        });
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        foreach (int i in new[] { 3, 2, 0, 1 })
        {
            Tap(slides[i]);
            Run("wait 2.5");
        }
        Assert.True(new[] { 0, 2, 3 }.All(i => slides[i].GetComponent<PresenterSlide_ScoreKeeper>().completed));

        Click("UI Root/Answers/Answer1");
        Assert.Same(slides[3], PresenterController.use.focusedSlide);
        NoExceptions();
    }
}
