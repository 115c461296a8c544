using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J62 Go to a slide: a click on a slide card posts "SetToSlide"; the slide is focused and the scene moves to its state.
public class GoToSlideTests : PresenterScene
{
    // Stands where a mechanism goes: it hands the presenter its variables and takes them back from a slide.
    class Mechanism : MonoBehaviour
    {
        public string value = "Gear\t30";
        public List<string> applied = new List<string>();
        void Start()
        {
            NotificationCenter.DefaultCenter().AddObserver(this, "SubmitVariablesForPresentationSlide");
            NotificationCenter.DefaultCenter().AddObserver(this, "ApplyVariablesFromPresentationSlide");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnSlideEnd");
        }
        void SubmitVariablesForPresentationSlide() { PresenterController.use.SubmitInteractiveVariables(value); }
        void ApplyVariablesFromPresentationSlide(Notification n) { applied.Add((string)n.data); }
        public int slideEnds;
        void OnSlideEnd() { slideEnds++; }
    }

    static Color Shown(GameObject go) { return go.GetComponent<Renderer>().material.color; }

    [Fact]
    public void ThreeSlidesOfThreeScenesPlayBackInOrderWithTheirTransitions()
    {
        if (Isolated()) return;
        Scene();
        Run("new Gearbox");
        Mechanism gear = Find("Gearbox").AddComponent<Mechanism>();
        Load();
        Assert.Equal(1, PresenterController.use.slideCount);

        // the second scene: Bone1 raised, Bone2 red, the camera turned, the anatomy root pushed back; the gear at 60
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone1, new Vector3(-1f, 2f, 0f), Quaternion.identity));
        AppearanceController.use.SetColor(Color.red, new List<GameObject> { Anatomy(Bone2) });
        FocusCamera.use.focusRotation = Quaternion.Euler(0f, 90f, 0f);
        Post("SetRootPosition", new Vector3(0f, 0f, 2f));
        gear.value = "Gear\t60";
        AddSlide();
        // the third: Bone2 lowered, Bone1 blue (the root and camera as in the second)
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone2, new Vector3(1f, -3f, 0f), Quaternion.identity));
        AppearanceController.use.SetColor(Color.blue, new List<GameObject> { Anatomy(Bone1) });
        AddSlide();
        List<PresenterSlide> slides = SlidesInOrder();
        Assert.Equal(3, slides.Count);
        Assert.Same(slides[2], PresenterController.use.focusedSlide);

        Tap(slides[0]);
        Assert.Same(slides[0], PresenterController.use.focusedSlide);
        Run("wait 0.5");
        float y = Anatomy(Bone1).transform.localPosition.y;
        Assert.True(y > 0.1f && y < 1.9f, "Bone1 halfway down, at " + y);
        Run("wait 3");
        Near(new Vector3(-1f, 0f, 0f), Anatomy(Bone1).transform.localPosition);
        Near(new Vector3(1f, 0f, 0f), Anatomy(Bone2).transform.localPosition);
        Assert.Equal(Color.white, Shown(Anatomy(Bone1)));
        Assert.Equal(Color.white, Shown(Anatomy(Bone2)));
        Assert.True(Quaternion.Angle(Quaternion.identity, FocusCamera.use.focusRotation) < 0.1f);
        Near(Vector3.zero, AnatomyRoot.use.transform.position);
        Assert.Equal("Gear\t30", gear.applied.Last());

        Tap(slides[1]);
        Run("wait 3");
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Near(new Vector3(-1f, 2f, 0f), Anatomy(Bone1).transform.localPosition);
        Assert.Equal(Color.white, Shown(Anatomy(Bone1)));
        Assert.Equal(Color.red, Shown(Anatomy(Bone2)));
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), FocusCamera.use.focusRotation) < 0.1f);
        Near(new Vector3(0f, 0f, 2f), AnatomyRoot.use.transform.position);
        Assert.Equal("Gear\t60", gear.applied.Last());

        Tap(slides[2]);
        Run("wait 3");
        Near(new Vector3(-1f, 2f, 0f), Anatomy(Bone1).transform.localPosition);
        Near(new Vector3(1f, -3f, 0f), Anatomy(Bone2).transform.localPosition);
        Assert.Equal(Color.blue, Shown(Anatomy(Bone1)));
        Assert.Equal(Color.red, Shown(Anatomy(Bone2)));
        Assert.Equal(3, gear.slideEnds);   // each half a second after its transition
        NoExceptions();
    }
}
