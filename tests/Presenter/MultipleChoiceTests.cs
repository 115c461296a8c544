/*
 * Plays and edits multiple-choice slides. In play, a three-slide list puts the question between
 * two session slides; after its transition the three answers show and become clickable, a wrong
 * click costs a star and flashes the background red before it returns to grey, and the right click
 * completes the slide, flashes green, focuses the next slide and fades the answers out. In the
 * editor, the card's check boxes set a zero-based correctAnswerIndex, and typing in the card or in
 * an answer under the scene writes the same answer field. Escape in a card answer keeps what the
 * slide held.
 */
using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J77 Multiple-choice mode: the three answers under the scene; the right one scores and completes the slide, a wrong
// one costs a star. On the card, the author ticks the right answer and types the answers.
public class MultipleChoiceTests : PresenterScene
{
    /// <summary>
    /// Ends in a slash so "Check" or "Answer" plus a number can be appended directly.
    /// </summary>
    const string Panel = "Details/Modes/MultipleChoice/";

    /// <summary>
    /// Numbered from 1, while correctAnswerIndex counts from 0: Answer(i) is index i - 1.
    /// </summary>
    static GameObject Answer(int i) { return Find("UI Root/Answers/Answer" + i); }

    static Color Background() { return Find("UI Root/BackgroundSprite").GetComponent<UISprite>().color; }

    [Fact]
    public void AWrongAnswerCostsAStarAndTheRightOneScoresCompletesAndMovesOn()
    {
        if (Isolated()) return;
        Scene(editor: false);
        Load();
        // The third argument, 1, is zero-based, so Answer2 ("Mandible") is the right one.
        Post("SetSlideList", new List<PresenterSlideData_v1>
        {
            SessionSlide(0, "Intro"),
            MultipleChoiceSlide(1, "Which is the jaw?", 1, "Femur", "Mandible", "Ulna"),
            SessionSlide(2, "The end"),
        });
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        PresenterSlide_ScoreKeeper score = slides[1].GetComponent<PresenterSlide_ScoreKeeper>();
        // Before the slide is reached its answers take no clicks.
        Assert.False(Answer(1).GetComponent<Collider>().enabled);

        Tap(slides[1]);
        // The answers come up only once the transition to the slide has run.
        Run("wait 2.5");
        Assert.Equal(new[] { "Femur", "Mandible", "Ulna" }, new[] { 1, 2, 3 }.Select(i => Answer(i).GetComponentInChildren<UILabel>().text));
        Assert.Equal(1f, Answer(2).GetComponent<UIWidget>().alpha);
        Assert.True(Answer(2).GetComponent<Collider>().enabled);

        Click(Answer(1));
        // One of the three stars is gone, and the wrong answer does not complete the slide.
        Assert.Equal(2, score.stars);
        Assert.False(score.completed);
        Assert.True(Background().r > 0.9f && Background().g < 0.1f, "red: " + Background());
        Run("wait 1");
        // The colour fades back, so it is compared within a small distance rather than exactly.
        Assert.True(Vector4.Distance(new Color(0.2f, 0.2f, 0.2f), Background()) < 0.001f, "back to grey: " + Background());

        Click(Answer(2));
        Assert.True(score.completed);
        Assert.Equal(50f, score.score);   // the wrong answer halved what the right one is worth
        Assert.True(Background().g > 0.9f && Background().r < 0.1f, "green: " + Background());
        Assert.Same(slides[2], PresenterController.use.focusedSlide);   // on to the next slide not done
        Run("wait 2.5");
        // Once the slide is done, its answers fade to zero alpha and stop taking clicks.
        Assert.False(Answer(2).GetComponent<Collider>().enabled);
        Assert.Equal(0f, Answer(2).GetComponent<UIWidget>().alpha);
        NoExceptions();
    }

    [Fact]
    public void OnTheCardTheAuthorTicksTheRightAnswerAndTypesTheAnswers()
    {
        if (Isolated()) return;
        Scene();
        Load();
        PresenterSlide slide = PresenterController.use.focusedSlide;
        Details(slide);
        Tap(slide, "Details/Mode/MultipleChoice");
        Run("wait 1");
        // A freshly switched slide has the first answer ticked, index 0.
        Assert.Equal("Checked", Part(slide, Panel + "Check1").GetComponent<UIButton>().normalSprite);

        Tap(slide, Panel + "Check3");
        // The third box gives index 2, and ticking it unticks the others.
        Assert.Equal(2, slide.multiChoiceModeData.correctAnswerIndex);
        Assert.Equal(new[] { "Unchecked", "Unchecked", "Checked" }, new[] { 1, 2, 3 }.Select(i => Part(slide, Panel + "Check" + i).GetComponent<UIButton>().normalSprite));

        Type(Part(slide, Panel + "Answer1"), "Femur");
        Type(Part(slide, Panel + "Answer3"), "Mandible");
        Assert.Equal("Femur", slide.multiChoiceModeData.answer1);
        Assert.Equal("Mandible", slide.multiChoiceModeData.answer3);
        Assert.Equal("Mandible", Answer(3).GetComponentInChildren<UILabel>().text);   // the answers under the scene follow

        // in the editor a click on an answer under the scene edits it
        Type(Answer(2), "Ulna");
        Assert.Equal("Ulna", slide.multiChoiceModeData.answer2);
        Assert.Equal("Ulna", Part(slide, Panel + "Answer2").GetComponent<UIInput>().value);
        Assert.Equal(3, slide.GetComponent<PresenterSlide_ScoreKeeper>().stars);   // not taken for a (wrong) answer
        NoExceptions();
    }

    [Fact]
    public void EscapeInAnAnswerOnTheCardPutsBackTheAnswerTheSlideHeld()
    {
        if (Isolated()) return;
        Scene();
        Load();
        Post("SetSlideList", new List<PresenterSlideData_v1> { MultipleChoiceSlide(0, "Which is the jaw?", 1, "Femur", "Mandible", "Ulna") });
        Run("wait 1");
        PresenterSlide slide = SlidesInOrder()[0];
        Details(slide);

        Tap(slide, Panel + "Answer1");
        // After a short wait in the field, Escape is sent and two frames run so the key is
        // handled.
        Run("wait 0.3", "key Escape", "frames 2");
        Tap(slide, Panel + "Check2");   // a click elsewhere: the answer lets go
        // All three answers are still those the slide data held.
        Assert.Equal(new[] { "Femur", "Mandible", "Ulna" }, new[] { slide.multiChoiceModeData.answer1, slide.multiChoiceModeData.answer2, slide.multiChoiceModeData.answer3 });
        NoExceptions();
    }
}
