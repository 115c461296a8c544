/*
 * Tests Revert and Start Over on two slides. Slide 0 holds Bone1 at its built place and slide 1
 * holds it lifted, so the positions show which slide's scene was applied.
 */
using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J71 Revert / start over: Revert goes back to the focused slide's scene; Start Over to the first slide, scores reset.
public class RevertTests : PresenterScene
{
    [Fact]
    public void RevertGoesBackToTheFocusedSlideAndStartOverToTheFirstWithScoresReset()
    {
        if (Isolated()) return;
        Scene();
        Load();
        // Moving Bone1 before AddSlide makes slide 1 record it at y = 2, unlike slide 0.
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone1, new Vector3(-1f, 2f, 0f), Quaternion.identity));
        AddSlide();
        List<PresenterSlide> slides = SlidesInOrder();
        Tap(slides[1]);
        Run("wait 3");
        Assert.True(slides[1].GetComponent<PresenterSlide_ScoreKeeper>().completed);   // a snapshot seen is done

        // the user moves things about, then reverts
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone2, new Vector3(1f, 5f, 0f), Quaternion.identity));
        AppearanceController.use.SetColor(Color.green, new List<GameObject> { Anatomy(Bone1) });
        Run("frames 2");
        Tap("UI Root/Revert");
        Run("wait 3");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        // Revert restores slide 1's scene: Bone2 returns, Bone1 keeps y = 2 and loses the green.
        Assert.Equal(new Vector3(1f, 0f, 0f), Anatomy(Bone2).transform.localPosition);
        Assert.Equal(new Vector3(-1f, 2f, 0f), Anatomy(Bone1).transform.localPosition);
        Assert.Equal(Color.white, Anatomy(Bone1).GetComponent<Renderer>().material.color);

        Tap("UI Root/StartOver");
        // Focus and the reset scores change at the tap itself, before the transition ends.
        Assert.Same(slides[0], PresenterController.use.focusedSlide);
        Assert.False(slides[1].GetComponent<PresenterSlide_ScoreKeeper>().completed);
        Run("wait 3");
        Assert.Equal(new Vector3(-1f, 0f, 0f), Anatomy(Bone1).transform.localPosition);
        NoExceptions();
    }
}
