using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J75 Label-match play: the slide's labels come up in a grid; a label dropped on its object counts and goes, on another
//     object it costs a star and goes back; all placed completes the slide.
// J76 Label-match authoring: with pick on, a clicked object (with the objects linked to it) or landmark becomes a label;
//     false answers; labels can be renamed and closed.
public class LabelMatchTests : PresenterScene
{
    const string Pick = "Details/Modes/LabelMatch/Pick";

    static List<DropLabel> Labels() { return DropLabelGrid.use.dropLabels.Select(g => g.GetComponent<DropLabel>()).ToList(); }

    static DropLabel Label(string text) { return Labels().Single(l => l.myData.label == text); }

    /// <summary>Presses on a label (seen by the NGUI camera), drags it over an anatomy object (seen by the focus camera)
    /// and lets go there.</summary>
    void DragOnto(DropLabel label, string id)
    {
        Vector3 from = OnScreen(label.transform.position, UICam);
        Vector3 to = OnScreen(Anatomy(id).transform.position);
        Run("mouse " + F(from.x) + " " + F(from.y) + " 0 down",
            "mouse " + F((from.x + to.x) / 2) + " " + F((from.y + to.y) / 2),
            "mouse " + F(to.x) + " " + F(to.y),
            "mouse " + F(to.x) + " " + F(to.y) + " 0 up",
            "frames 8");
    }

    static LabelMatchModeData.MatchData Match(string label, params string[] ids)
    {
        var data = new LabelMatchModeData.MatchData { label = label };
        data.correctObjectIDs.AddRange(ids);
        return data;
    }

    [Fact]
    public void ALabelDroppedOnItsObjectStaysOnAnotherGoesBackAndAllPlacedCompletes()
    {
        if (Isolated()) return;
        Scene(editor: false);
        Load();
        var quiz = SessionSlide(0, "Name them", PresenterSlide.Mode.labelMatch);
        quiz.labelMatchModeData.data.Add(Match("Mandible", Bone2));
        quiz.labelMatchModeData.data.Add(Match("Frontal", Bone1));
        Post("SetSlideList", new List<PresenterSlideData_v1> { quiz, SessionSlide(1) });
        Run("wait 1");
        List<PresenterSlide> slides = SlidesInOrder();
        PresenterSlide_ScoreKeeper score = slides[0].GetComponent<PresenterSlide_ScoreKeeper>();
        Click("UI Root/StartOver");
        Run("wait 1.5");   // the labels come halfway through the transition
        Assert.Equal(new[] { "Mandible", "Frontal" }, Labels().Select(l => l.label.text));
        Vector3 home = Label("Mandible").transform.localPosition;

        DragOnto(Label("Mandible"), Bone1);
        Assert.Equal(2, score.stars);
        Assert.Equal(2, Labels().Count);
        Run("wait 1");
        Assert.Equal(home, Label("Mandible").transform.localPosition);   // back in its place
        Assert.True(Label("Mandible").GetComponent<Collider>().enabled);

        DragOnto(Label("Mandible"), Bone2);
        Assert.Equal("Frontal", Assert.Single(Labels()).myData.label);
        Assert.Equal(50f, score.score);
        Assert.False(score.completed);
        DragOnto(Label("Frontal"), Bone1);
        Assert.True(score.completed);
        Assert.Empty(Labels());
        Assert.Same(slides[1], PresenterController.use.focusedSlide);
        Run("wait 1");
        Assert.Empty(Find("UI Root/DropLabels").GetComponentsInChildren<DropLabel>());
        NoExceptions();
    }

    [Fact]
    public void WithPickOnAClickedObjectAndItsLinkedObjectsOrALandmarkBecomeALabel()
    {
        if (Isolated()) return;
        Scene();
        Load();
        OrbitTool();
        Post("RestoreLandmarks", new List<LandmarkData> { Nasion() });
        LinkedObjectController.use.LinkGOs(new List<GameObject> { Anatomy(Bone1), Anatomy(Bone2) });
        Run("wait 1.2");
        PresenterSlide slide = PresenterController.use.focusedSlide;
        Details(slide);
        Tap(slide, "Details/Mode/LabelMatch");
        Run("wait 1");

        ClickAnatomy(Bone1);   // pick is off
        Assert.Empty(slide.labelMatchModeData.data);
        Tap(slide, Pick);
        Assert.True(UI_RadioButton.GetButtonState("Pan"));
        Assert.Equal(new Color(1f, 1f, 0f), Part(slide, Pick).GetComponent<UIButton>().defaultColor);
        ClickAnatomy(Bone1);
        Click(Pin(1).gameObject);
        ClickAnatomy(Bone1);   // the same label again: not added
        Tap(slide, "Details/Modes/LabelMatch/False");

        Assert.Equal(new[] { "Bone1", "Nasion", "False Answer" }, slide.labelMatchModeData.data.Select(d => d.label));
        Assert.Equal(new[] { Bone1, Bone2 }, slide.labelMatchModeData.data[0].correctObjectIDs.OrderBy(id => id));
        Assert.Equal(1, Assert.Single(slide.labelMatchModeData.data[1].correctLandmarks).frame);
        Assert.Equal(new[] { "Bone1", "Nasion", "False Answer" }, Labels().Select(l => l.inputLabel.text));
        Assert.True(Labels()[2].inputLabel.gameObject.activeSelf);   // editable in the editor

        // the author renames the false answer, and closes the landmark's label
        Type(Labels()[2].gameObject, "Ulna");
        Assert.Equal("Ulna", slide.labelMatchModeData.data[2].label);
        Click(Labels()[1].closeButton);
        Run("wait 1");
        Assert.Equal(new[] { "Bone1", "Ulna" }, slide.labelMatchModeData.data.Select(d => d.label));
        Assert.Equal(2, Find("UI Root/DropLabels").GetComponentsInChildren<DropLabel>().Length);
        NoExceptions();
    }
}
