// The CA scene the presenter tests share, in editor or viewer mode, with two anatomy objects of the model "Skull". The
// presenter, its slide strip and slide card prefab (Prefabs/Slide), the label-match grid, the quiz HUD, the landmark
// pins and the tool buttons are the scene's; a test adds to the card prefab the editing parts it needs.
using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public abstract class PresenterScene : SceneTest
{
    protected const string Bone1 = "Skull\tBone1", Bone2 = "Skull\tBone2";
    protected const string Strip = "UI Root/Slides";

    /// <summary>The CA scene in editor (or viewer) mode with the model "Skull": Bone1 at x = -1 and Bone2 at x = 1 under
    /// the anatomy root.</summary>
    protected void Scene(bool editor = true)
    {
        CAScene(editor);
        Bone("Bone1", -1f, forceActive: false);
        Bone("Bone2", 1f, forceActive: false);
    }

    /// <summary>The scene loaded: everything wakes, the anatomy builder's Go shows both objects, the presenter makes
    /// its first slide and starts over, going to it.</summary>
    protected void Load()
    {
        Run("frames 1");
        SceneObjectController.use.SetActiveObjectList(new List<string> { Bone1, Bone2 });
        Run("wait 3");
    }

    /// <summary>A landmark on Bone1, in front of it.</summary>
    protected static LandmarkData Nasion()
    {
        return new LandmarkData { parentObjectID = Bone1, frame = 1, label = "Nasion", color = Color.green, localPosition = new Vector3(0f, 0.3f, -0.6f) };
    }

    /// <summary>The pin of a landmark frame, shown on Bone1.</summary>
    protected static Landmark Pin(int frame)
    {
        return Anatomy(Bone1).GetComponentsInChildren<Landmark>().Single(l => l.frame == frame);
    }

    /// <summary>A slide as a session holds it, of the scene as it is now (objects, camera…).</summary>
    protected static PresenterSlideData_v1 SessionSlide(int index, string title = "", PresenterSlide.Mode mode = PresenterSlide.Mode.snapshot)
    {
        var data = new PresenterSlideData_v1 { index = index, title = title, mode = mode };
        data.SetDataToCurrentState();
        return data;
    }

    /// <summary>A multiple-choice slide as a session holds it.</summary>
    protected static PresenterSlideData_v1 MultipleChoiceSlide(int index, string title, int right, params string[] answers)
    {
        var data = SessionSlide(index, title, PresenterSlide.Mode.multipleChoice);
        data.multiChoiceModeData.correctAnswerIndex = right;
        data.multiChoiceModeData.answer1 = answers[0];
        data.multiChoiceModeData.answer2 = answers[1];
        data.multiChoiceModeData.answer3 = answers[2];
        return data;
    }

    /// <summary>A button of the slide card prefab (or any NGUI button): a click sends the function to the target, as
    /// the prefab's button does.</summary>
    protected void Button(string path, string target, string function)
    {
        string q = "\"" + path + "\"";
        Run("new " + q,
            "add " + q + " BoxCollider",
            "add " + q + " UIButton",
            "add " + q + " UIButtonMessage",
            "set " + q + " UIButtonMessage.target \"#" + target + "\"",
            "set " + q + " UIButtonMessage.functionName " + function);
    }

    /// <summary>The user turns the action panel's Orbit tool on (the scene starts on Pan), so that a switch to Pan
    /// shows.</summary>
    protected void OrbitTool()
    {
        Run("send " + Tools + "Orbit OnClick", "frames 1");
        Assert.True(UI_RadioButton.GetButtonState("Orbit"));
    }

    /// <summary>Clicks the left mouse button on an anatomy object, as seen by the focus camera.</summary>
    protected void ClickAnatomy(string id) { Click3D(Anatomy(id)); }

    protected static List<PresenterSlide> SlidesInOrder() { return PresenterController.use.slides.OrderBy(s => s.index).ToList(); }
}
