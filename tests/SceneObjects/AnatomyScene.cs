// The 3-D scene the scene-object, selection and camera tests share, built with the host's commands as the CA scene
// would hold it: the controller root, editor mode, the focus camera with its UICamera, the tool buttons, the
// background fall-through, and anatomy objects with their scene-object components under a model named by AssetName.
using System.Globalization;
using UnityEngine;

public abstract class AnatomyScene : PlayerTest
{
    protected const string Cam = "FocusPoint/MainCamera";

    /// <summary>The settings object, the controller root (appearance layers, selection), editor mode and the lesson
    /// panel Appearance asks.</summary>
    protected void Controllers(bool editor = true)
    {
        Run("new Settings",
            "add Settings AdditionalPlayerConfig",
            "new ControllerRoot",
            "set ControllerRoot Transform.tag ControllerRoot",
            "add ControllerRoot AppearanceController",
            "set ControllerRoot AppearanceController.visibleLayerName Anatomy",
            "set ControllerRoot AppearanceController.hiddenLayerName Hidden",
            "add ControllerRoot ObvoRa.CASelection",
            "new SimState",
            "add SimState ObvoRaSimState",
            "set SimState ObvoRaSimState.isAuthoring " + editor,
            "new \"UI Root/Lesson\"",
            "add \"UI Root/Lesson\" ContentInterfaceManager");
    }

    /// <summary>The focus camera: a camera 5 units behind its focus point, looking along +z, with a UICamera.</summary>
    protected void FocusCamera()
    {
        Run("new " + Cam,
            "add " + Cam + " Camera",
            "add " + Cam + " UICamera",
            "add " + Cam + " PelteTo.FocusCamera",
            "set " + Cam + " Transform.localPosition 0,0,-5");
    }

    /// <summary>The background object NGUI falls through to, posting "…OnBackground".</summary>
    protected void Background()
    {
        Run("new Background",
            "add Background PostInputNotification",
            "set Background PostInputNotification.appendMessageWith OnBackground",
            "add Background SetBackgroundAsFallthrough");
    }

    /// <summary>A tool button of the action panel (posts name+"Toggled"), out of the camera's view.</summary>
    protected void Tool(string name, bool isDefault = false)
    {
        string path = "ActionPanel/" + name;
        Run("new " + path,
            "set ActionPanel Transform.position 0,100,0",
            "add " + path + " BoxCollider",
            "add " + path + " UI_RadioButton",
            "set " + path + " UI_RadioButton.toggleGroupName ActionPanel",
            "set " + path + " UI_RadioButton.buttonName " + name,
            "set " + path + " UI_RadioButton.isDefault " + isDefault);
    }

    /// <summary>An anatomy object of the model "Skull" (ID "Skull\tNAME"): a unit box with its scene-object parts.</summary>
    protected void Bone(string name, float x, bool forceActive = true)
    {
        string path = "Model/" + name;
        Run("new Model",
            "add Model AssetName",
            "set Model AssetName.assetName Skull",
            "new " + path,
            "set " + path + " Transform.localPosition " + F(x) + ",0,0",
            "add " + path + " MeshRenderer",
            // the renderer's material, as the model's asset gives it
            "get " + path + " MeshRenderer.material",
            "add " + path + " BoxCollider",
            "add " + path + " SceneObject",
            "set " + path + " SceneObject.forceActive " + forceActive,
            "add " + path + " PelteTo.Appearance",
            "add " + path + " PositionAndOrientation",
            "add " + path + " PostInputNotificationOnAnatomy");
    }

    /// <summary>The usual scene: controllers, camera, background, selection, two bones at x = -1 and 1.</summary>
    protected void Scene()
    {
        Controllers();
        FocusCamera();
        Background();
        Run("new Selection", "add Selection SelectedAnatomy");
        Bone("Bone1", -1f);
        Bone("Bone2", 1f);
    }

    protected static string F(float v) { return v.ToString(CultureInfo.InvariantCulture); }

    /// <summary>Where a world point shows on the screen of the focus camera.</summary>
    protected Vector3 Screen(Vector3 world) { return Find(Cam).GetComponent<Camera>().WorldToScreenPoint(world); }

    protected Vector3 Screen(string path) { return Screen(Find(path).transform.position); }

    /// <summary>Clicks a mouse button at a screen point (move, press, release) and lets the frames run.</summary>
    protected void Click(Vector3 at, int button = 0)
    {
        Run("mouse " + F(at.x) + " " + F(at.y) + " " + button, "frames 4");
    }

    /// <summary>Presses at one point, drags by (dx, dy) pixels, lets go there.</summary>
    protected void Drag(Vector3 from, float dx, float dy, int button = 0)
    {
        Run("mouse " + F(from.x) + " " + F(from.y) + " " + button + " down",
            "mouse " + F(from.x + dx) + " " + F(from.y + dy),
            "mouse " + F(from.x + dx) + " " + F(from.y + dy) + " " + button + " up",
            "frames 6");
    }
}
