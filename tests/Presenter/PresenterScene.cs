// The scene the presenter tests share, built with the host's commands as the Unity scene holds it: the settings, editor
// or viewer mode, the controller root, the NGUI root with its camera, the focus camera with its transition, two anatomy
// objects of the model "Skull", the presenter's slide strip (the slide card prefab, the folded list with its add
// button, the presenter) and the label-match grid; the landmarks, quiz HUD and tool buttons for the tests that need them.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public abstract class PresenterScene : PlayerTest
{
    protected const string Bone1 = "Skull\tBone1", Bone2 = "Skull\tBone2";
    protected const string Cam = "Focus/Camera";
    protected const string Strip = "UI Root/Slides";

    protected static string F(float v) { return v.ToString(CultureInfo.InvariantCulture); }

    protected static void Post(string name, object data = null) { NotificationCenter.DefaultCenter().PostNotification(null, name, data); }

    /// <summary>Settings, editor (or viewer) mode, the controller root, the NGUI root (away from the anatomy, seen by its
    /// own orthographic camera, one unit a pixel) with the lesson panel and the viewer's start-over, the focus camera
    /// (with its transition), the background NGUI falls through to, the assembly target prefab, and the model "Skull"
    /// with Bone1 at x = -1 and Bone2 at x = 1 under the anatomy root.</summary>
    protected void Scene(bool editor = true)
    {
        Run("new Settings",
            "add Settings ProductManager",
            "set Settings ProductManager.product ObvoRa",
            "add Settings AdditionalPlayerConfig",
            "new SimState",
            "add SimState ObvoRaSimState",
            "set SimState ObvoRaSimState.isAuthoring " + (editor ? "true" : "false"),
            "new _ControllerRoot",
            "set _ControllerRoot Transform.tag ControllerRoot",
            "add _ControllerRoot AppearanceController",
            "set _ControllerRoot AppearanceController.visibleLayerName Anatomy",
            "set _ControllerRoot AppearanceController.hiddenLayerName Hidden",
            "add _ControllerRoot CASelection",
            "new \"UI Root/Camera\"",
            "set \"UI Root\" Transform.position 5000,0,0",
            "set \"UI Root/Camera\" Transform.localPosition 0,0,-100",
            "add \"UI Root/Camera\" Camera",
            "set \"UI Root/Camera\" Camera.orthographic true",
            "set \"UI Root/Camera\" Camera.orthographicSize 540",
            "set \"UI Root/Camera\" Camera.depth 1",
            "add \"UI Root/Camera\" UICamera",
            "new \"UI Root/Lesson\"",
            "add \"UI Root/Lesson\" ContentInterfaceManager",
            "add \"UI Root/Viewer\" ViewerInterface_Manager",
            "new " + Cam,
            "set " + Cam + " Transform.tag MainCamera",
            "set " + Cam + " Transform.localPosition 0,0,-10",
            "add " + Cam + " Camera",
            "add " + Cam + " UICamera",
            "add " + Cam + " FocusCamera",
            "add " + Cam + " FC_Transition",
            "new Background",
            "add Background PostInputNotification",
            "set Background PostInputNotification.appendMessageWith OnBackground",
            "add Background SetBackgroundAsFallthrough",
            "new Prefabs/AssemblyObjectTarget",
            "add Prefabs/AssemblyObjectTarget AssemblyObject",
            "prefab Prefabs/AssemblyObjectTarget AssemblyObjectTarget",
            "new AnatomyRoot/Model",
            "add AnatomyRoot/Model AssetName",
            "set AnatomyRoot/Model AssetName.assetName Skull");
        Bone("Bone1", -1f);
        Bone("Bone2", 1f);
    }

    /// <summary>The scene loaded: everything wakes, the anatomy builder's Go shows both objects, the presenter makes
    /// its first slide and starts over, going to it.</summary>
    protected void Load()
    {
        Run("frames 1");
        SceneObjectController.use.SetActiveObjectList(new List<string> { Bone1, Bone2 });
        Run("wait 3");
    }

    void Bone(string name, float x)
    {
        string path = "AnatomyRoot/Model/" + name;
        Run("new " + path,
            "set " + path + " Transform.localPosition " + F(x) + ",0,0",
            "add " + path + " MeshRenderer",
            "get " + path + " MeshRenderer.material",
            "add " + path + " BoxCollider",
            "add " + path + " SceneObject",
            "add " + path + " PelteTo.Appearance",
            "add " + path + " PositionAndOrientation",
            "add " + path + " Label",
            "set " + path + " Label.label " + name,
            "set " + path + " Label.defaultLabel " + name,
            "add " + path + " Landmarks",
            "add " + path + " PostInputNotificationOnAnatomy");
    }

    /// <summary>The landmarks controller with its pin prefab (head, shaft, a collider, posting "…OnLandmark") and ghost;
    /// built before the scene, so that the anatomy objects find this controller when they wake.</summary>
    protected void Landmarks()
    {
        Run("new Pin/Head",
            "new Pin/Shaft",
            "add Pin/Head MeshRenderer",
            "add Pin/Shaft MeshRenderer",
            "add Pin CapsuleCollider",
            "set Pin CapsuleCollider.radius 0.004",
            "set Pin CapsuleCollider.height 0.01",
            "add Pin LandmarkAppearance",
            "set Pin LandmarkAppearance.pinHead #Pin/Head",
            "set Pin LandmarkAppearance.shaft #Pin/Shaft",
            "add Pin LandmarkTransition",
            "add Pin Landmark",
            "set Pin Landmark.head #Pin/Head",
            "set Pin Landmark.shaft #Pin/Shaft",
            "add Pin PostInputNotification",
            "set Pin PostInputNotification.appendMessageWith OnLandmark",
            "prefab Pin Landmarks/Pin",
            "new Ghost",
            "prefab Ghost Landmarks/Ghost",
            "add Landmarks LandmarksController",
            "set Landmarks LandmarksController.pinPrefab #Pin",
            "set Landmarks LandmarksController.ghostPrefab #Ghost");
    }

    /// <summary>A landmark on Bone1, in front of it.</summary>
    protected static LandmarkData Nasion()
    {
        return new LandmarkData { parentObjectID = Bone1, frame = 1, label = "Nasion", color = Color.green, localPosition = new Vector3(0f, 0.3f, -0.6f) };
    }

    /// <summary>The pin of a landmark frame, shown on Bone1.</summary>
    protected Landmark Pin(int frame)
    {
        return Object(Bone1).GetComponentsInChildren<Landmark>().Single(l => l.frame == frame);
    }

    /// <summary>The slide card prefab (title bar, details arrow, store-view labels), the folded slide list with its
    /// add-slide button, the presenter that makes slides from the prefab, and the grid of label-match labels (at the top
    /// of the screen) with its label prefab.</summary>
    protected void Slides()
    {
        Run("new Slide/Title",
            "new Slide/Down",
            "add Slide/Down BoxCollider",
            "add Slide/Down UIButton",
            "new Slide/Store",
            "new Slide/StoreFeedback",
            "add Slide UISprite",
            "add Slide BoxCollider",
            "set Slide BoxCollider.size 100,90,1",
            "add Slide UIButton",
            "add Slide FoldedListItem",
            "add Slide PresenterSlide",
            "set Slide PresenterSlide.myBackground #Slide:UISprite",
            "add Slide NestedExpando",
            "set Slide NestedExpando.baseHeight 100",
            "add Slide/Title UILabel",
            "add Slide/Store UILabel",
            "add Slide/StoreFeedback UILabel",
            "add Slide SlideUI_ManageUI",
            "set Slide SlideUI_ManageUI.titleBarLbl #Slide/Title:UILabel",
            "set Slide SlideUI_ManageUI.downButton #Slide/Down:UIButton",
            "set Slide SlideUI_ManageUI.storeCurrentView #Slide/Store:UILabel",
            "set Slide SlideUI_ManageUI.storeCurrentViewFeedback #Slide/StoreFeedback:UILabel",
            "add Slide PresenterSlide_ScoreKeeper",
            "prefab Slide Presenter/Slide",
            "new \"" + Strip + "/Add\"",
            "add \"" + Strip + "\" UIWidget",
            "set \"" + Strip + "\" UIWidget.height 1000",
            "add \"" + Strip + "\" FoldedListContainer",
            "add \"" + Strip + "\" Presenter_ManageSlideGrid",
            "set \"" + Strip + "\" Presenter_ManageSlideGrid.addSlideButton \"#" + Strip + "/Add\"",
            "add _ControllerRoot PresenterController",
            "set _ControllerRoot PresenterController.slideButtonPrefab #Slide",
            "new Prefabs/DropLabel/Close",
            "add Prefabs/DropLabel UISprite",
            "add Prefabs/DropLabel BoxCollider",
            "set Prefabs/DropLabel BoxCollider.size 200,60,1",
            "add Prefabs/DropLabel/Label UILabel",
            "add Prefabs/DropLabel/Input UILabel",
            "add Prefabs/DropLabel UIInput",
            "add Prefabs/DropLabel/Close UISprite",
            "add Prefabs/DropLabel/Close BoxCollider",
            "add Prefabs/DropLabel/Offset UIWidget",
            "add Prefabs/DropLabel DropLabel",
            "set Prefabs/DropLabel DropLabel.closeButton #Prefabs/DropLabel/Close",
            "set Prefabs/DropLabel DropLabel.label #Prefabs/DropLabel/Label",
            "set Prefabs/DropLabel DropLabel.inputLabel #Prefabs/DropLabel/Input",
            "set Prefabs/DropLabel DropLabel.offsetContainer #Prefabs/DropLabel/Offset",
            "add Prefabs/DropLabel/Close UIButtonMessage",
            "set Prefabs/DropLabel/Close UIButtonMessage.target #Prefabs/DropLabel",
            "set Prefabs/DropLabel/Close UIButtonMessage.functionName ClickOnClose",
            "prefab Prefabs/DropLabel Prefabs/DropLabel",
            "new \"UI Root/DropLabels\"",
            "set \"UI Root/DropLabels\" Transform.localPosition 0,400,0",
            "add \"UI Root/DropLabels\" UIWidget",
            "set \"UI Root/DropLabels\" UIWidget.width 700",
            "add \"UI Root/DropLabels\" DropLabelGrid",
            "set \"UI Root/DropLabels\" DropLabelGrid.labelDropPrefab #Prefabs/DropLabel");
    }

    /// <summary>The quiz parts of the HUD: the background sprite that flashes green or red, the score display (score,
    /// stars, time, three star sprites, the completed badge) and the three multiple-choice answers.</summary>
    protected void QuizHud()
    {
        const string score = "UI Root/Score";
        Run("add \"UI Root/BackgroundSprite\" UISprite",
            "set \"UI Root/BackgroundSprite\" UISprite.color 0.2,0.2,0.2",
            "add \"UI Root/BackgroundSprite\" BackgroundColor",
            "add \"" + score + "\" UIWidget");
        foreach (string part in new[] { "Points", "Stars", "Time" }) Run("add \"" + score + "/" + part + "\" UILabel");
        foreach (string star in new[] { "Star1", "Star2", "Star3" }) Run("add \"" + score + "/" + star + "\" UISprite");
        Run("add \"" + score + "/Completed\" UIWidget",
            "add \"" + score + "\" DisplayScore",
            "set \"" + score + "\" DisplayScore.scoreString \"#" + score + "/Points\"",
            "set \"" + score + "\" DisplayScore.starString \"#" + score + "/Stars\"",
            "set \"" + score + "\" DisplayScore.timeString \"#" + score + "/Time\"",
            "set \"" + score + "\" DisplayScore.completedContainer \"#" + score + "/Completed\"",
            "set \"" + score + "\" DisplayScore.stars \"#" + score + "/Star1;#" + score + "/Star2;#" + score + "/Star3\"");
        for (int i = 0; i < 3; i++)
        {
            string a = "UI Root/Answers/Answer" + (i + 1);
            Run("new \"" + a + "\"",
                "set \"" + a + "\" Transform.localPosition " + (-200 + 200 * i) + ",-300,0",
                "add \"" + a + "\" UISprite",
                "add \"" + a + "\" BoxCollider",
                "set \"" + a + "\" BoxCollider.size 180,40,1",
                "add \"" + a + "\" PunchOnClick",
                "add \"" + a + "/Label\" UILabel",
                "add \"" + a + "/Label\" UIInput",
                "add \"" + a + "/Hint\" UILabel",
                "add \"" + a + "/Hint\" UI_HideTextboxHint",
                "set \"" + a + "/Hint\" UI_HideTextboxHint.input \"#" + a + "/Label\"",
                "add \"" + a + "\" DisplayMultipleChoiceAnswer",
                "set \"" + a + "\" DisplayMultipleChoiceAnswer.myIndex " + i,
                "set \"" + a + "\" DisplayMultipleChoiceAnswer.myLabel \"#" + a + "/Label\"",
                "set \"" + a + "\" DisplayMultipleChoiceAnswer.myHint \"#" + a + "/Hint\"");
        }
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

    /// <summary>The action panel's tool buttons (a radio group, Orbit by default) the presenter switches to Pan.</summary>
    protected void Tools()
    {
        foreach (string tool in new[] { "Orbit", "Pan", "Move" })
            Run("new ActionPanel/" + tool, "set ActionPanel Transform.position 0,100,0", "add ActionPanel/" + tool + " BoxCollider",
                "add ActionPanel/" + tool + " UI_RadioButton", "set ActionPanel/" + tool + " UI_RadioButton.toggleGroupName ActionPanel",
                "set ActionPanel/" + tool + " UI_RadioButton.buttonName " + tool);
        Run("set ActionPanel/Orbit UI_RadioButton.isDefault true");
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

    /// <summary>Clicks the left mouse button on an NGUI object, as seen by the NGUI camera.</summary>
    protected void ClickUI(GameObject go)
    {
        Vector3 p = Find("UI Root/Camera").GetComponent<Camera>().WorldToScreenPoint(go.transform.position);
        Run("mouse " + F(p.x) + " " + F(p.y) + " 0", "frames 4");
    }

    /// <summary>Clicks the left mouse button on an anatomy object (or a landmark pin), as seen by the focus camera.</summary>
    protected void ClickAnatomy(string id) { Click3D(Object(id)); }

    protected void Click3D(GameObject go)
    {
        Vector3 p = Find(Cam).GetComponent<Camera>().WorldToScreenPoint(go.transform.position);
        Run("mouse " + F(p.x) + " " + F(p.y) + " 0", "frames 4");
    }

    /// <summary>Nothing the program did threw, but at the places named (the first line of the exception's trace).</summary>
    protected void NoExceptions(params string[] except)
    {
        string[] lines = log.Split('\n');
        for (int i = 0; i + 1 < lines.Length; i++)
            if (lines[i].StartsWith("[Exception]") && !except.Any(e => lines[i + 1].Contains(e)))
                Assert.Fail(string.Join("\n", lines.Skip(i).Take(8)));
    }

    /// <summary>A new slide card's title input selects itself and reads UICamera.hoveredObject, which is null while
    /// the mouse is over nothing and this scene has no fall-through object.</summary>
    protected const string TitleSelectsItself = "SlideUI_TitleInput.OnSelect";

    protected GameObject Object(string id) { return Find("AnatomyRoot/Model/" + id.Split('\t')[1]); }

    protected static List<PresenterSlide> SlidesInOrder() { return PresenterController.use.slides.OrderBy(s => s.index).ToList(); }
}
