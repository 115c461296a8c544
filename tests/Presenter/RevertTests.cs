using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J71 Revert / start over: Revert goes back to the focused slide's scene; Start Over to the first slide, scores reset.
public class RevertTests : PresenterScene
{
    // A tool bar button that posts "Click" + its suffix, as the scene's buttons do.
    void PostingButton(string path, string suffix)
    {
        Run("new \"" + path + "\"", "add \"" + path + "\" BoxCollider", "add \"" + path + "\" PostInputNotification",
            "set \"" + path + "\" PostInputNotification.appendMessageWith " + suffix);
    }

    [Fact]
    public void RevertGoesBackToTheFocusedSlideAndStartOverToTheFirstWithScoresReset()
    {
        if (Isolated()) return;
        Scene();
        Run("add Revert RevertScene");
        PostingButton("UI Root/Revert", "Revert");
        PostingButton("UI Root/StartOver", "OnStartOver");
        Load();
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone1, new Vector3(-1f, 2f, 0f), Quaternion.identity));
        Post("ClickOnMakeNewSlide", 1);
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        ClickUI(slides[1].gameObject);
        Run("wait 3");
        Assert.True(slides[1].GetComponent<PresenterSlide_ScoreKeeper>().completed);   // a snapshot seen is done

        // the user moves things about, then reverts
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone2, new Vector3(1f, 5f, 0f), Quaternion.identity));
        AppearanceController.use.SetColor(Color.green, new List<GameObject> { Anatomy(Bone1) });
        Run("frames 2", "send \"UI Root/Revert\" OnClick", "wait 3");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Assert.Equal(new Vector3(1f, 0f, 0f), Anatomy(Bone2).transform.localPosition);
        Assert.Equal(new Vector3(-1f, 2f, 0f), Anatomy(Bone1).transform.localPosition);
        Assert.Equal(Color.white, Anatomy(Bone1).GetComponent<Renderer>().material.color);

        Run("send \"UI Root/StartOver\" OnClick", "frames 2");
        Assert.Same(slides[0], PresenterController.use.focusedSlide);
        Assert.False(slides[1].GetComponent<PresenterSlide_ScoreKeeper>().completed);
        Run("wait 3");
        Assert.Equal(new Vector3(-1f, 0f, 0f), Anatomy(Bone1).transform.localPosition);
        NoExceptions();
    }
}
