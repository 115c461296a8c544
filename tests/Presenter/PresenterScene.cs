// The CA scene the presenter tests share, in editor or viewer mode, with two anatomy objects of the model "Skull". The
// presenter, its slide strip with Add, the slide card prefab (Prefabs/Slide) with its editing parts, the label-match
// grid, the quiz HUD, the presenter's buttons, the landmark pins and the tool buttons are the scene's.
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

    /// <summary>The scene loaded: a lesson of both objects opened, the presenter makes its first slide and starts over,
    /// going to it.</summary>
    protected void Load() { OpenLesson(Bone1, Bone2); }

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

    /// <summary>Clicks an NGUI object (a slide card, a part of one, a button) in the middle of its collider, where the
    /// mouse must reach it.</summary>
    protected void Tap(GameObject go) { Click(go); }

    protected void Tap(PresenterSlide slide, string part = null) { Tap(part == null ? slide.gameObject : Part(slide, part)); }

    protected void Tap(string path) { Tap(Find(path)); }

    protected static GameObject Part(PresenterSlide slide, string path) { return slide.transform.Find(path).gameObject; }

    /// <summary>The strip's Add: a new slide of the scene as it is, at the end.</summary>
    protected void AddSlide()
    {
        Tap(Strip + "/Add");
        Run("wait 1");
    }

    /// <summary>The scene in editor mode, loaded, with two more slides made with Add: the three slides in order.</summary>
    protected List<PresenterSlide> ThreeSlides()
    {
        Scene();
        Load();
        AddSlide();
        AddSlide();
        return SlidesInOrder();
    }

    /// <summary>The card's arrow opens (or closes) its details.</summary>
    protected void Details(PresenterSlide slide)
    {
        Tap(slide, "Down");
        Run("wait 1");
    }

    /// <summary>Clicks into an input (or what selects it), types the text over what it holds (a Backspace for each
    /// character it holds) and presses a key.</summary>
    protected void Type(GameObject input, string text, string key = "Return")
    {
        Tap(input);
        Run("wait 0.3");
        int held = input.GetComponentInChildren<UIInput>().value.Length;
        for (int i = 0; i < held; i++) Run("key Backspace");
        Run("type " + text, "key " + key, "frames " + (2 * held + 3));
    }

    /// <summary>The tool bar's Undo.</summary>
    protected void Undo()
    {
        Tap("UI Root/Toolbar/Undo");
        Run("frames 1");
    }

    /// <summary>The user turns the action panel's Orbit tool on (the scene starts on Pan), so that a switch to Pan
    /// shows.</summary>
    protected void OrbitTool()
    {
        Tool("Orbit");
        Assert.True(UI_RadioButton.GetButtonState("Orbit"));
    }

    /// <summary>Clicks the left mouse button on an anatomy object, as seen by the focus camera.</summary>
    protected void ClickAnatomy(string id) { Click3D(Anatomy(id)); }

    protected static List<PresenterSlide> SlidesInOrder() { return PresenterController.use.slides.OrderBy(s => s.index).ToList(); }
}
