// The scene's part shared by the annotation tests: the objects the Unity editor would place, as host commands.
using System.Collections.Generic;

static class AnnotationScene
{
    // The settings object, the editor mode (set first, so everything starts in it) and the controller root.
    public static readonly string[] Start =
    {
        "add Settings ProductManager",
        "set Settings ProductManager.product ObvoRa",
        "add Settings AdditionalPlayerConfig",
        "add SimState ObvoRaSimState",
        "set SimState ObvoRaSimState.isAuthoring true",
        "new _ControllerRoot",
        "set _ControllerRoot Transform.tag ControllerRoot",
        "add _ControllerRoot CASelection",
    };

    // The main camera, looking along +z at the origin from 10 units away, turning the mouse into NGUI events.
    public static readonly string[] Camera =
    {
        "new Focus/Camera",
        "set Focus/Camera Transform.tag MainCamera",
        "set Focus/Camera Transform.localPosition 0,0,-10",
        "add Focus/Camera Camera",
        "add Focus/Camera UICamera",
        "add Focus/Camera FocusCamera",
    };

    // The appearance controller (it puts shown objects on the Anatomy layer) and the lesson panel it looks at.
    public static readonly string[] Appearance =
    {
        "add Content ContentInterfaceManager",
        "add Appearances AppearanceController",
        "set Appearances AppearanceController.visibleLayerName Anatomy",
        "set Appearances AppearanceController.hiddenLayerName Hidden",
    };

    // A landmark pin prefab (head, shaft, collider) and the ghost shown while placing one, on a landmarks controller.
    public static readonly string[] Landmarks =
    {
        "new Pin/Head",
        "new Pin/Shaft",
        "add Pin/Head MeshRenderer",
        "add Pin/Shaft MeshRenderer",
        "add Pin CapsuleCollider",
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
        "set Landmarks LandmarksController.ghostPrefab #Ghost",
        "add _ControllerRoot SelectedLandmark",
    };

    // An anatomy object two levels under the anatomy root: a 2x2x2 box at the origin with its label.
    public static string[] Anatomy(string name, string label)
    {
        string path = "Anatomy/Bundle/" + name;
        return new[]
        {
            "new " + path,
            "add " + path + " MeshRenderer",
            "add " + path + " BoxCollider",
            "set " + path + " BoxCollider.size 2,2,2",
            "add " + path + " SceneObject",
            "set " + path + " SceneObject.myID " + name,
            "set " + path + " SceneObject.forceActive true",
            "add " + path + " PelteTo.Appearance",
            "add " + path + " Label",
            "set " + path + " Label.label \"" + label + "\"",
            "set " + path + " Label.defaultLabel \"" + label + "\"",
            "add " + path + " Landmarks",
            "add " + path + " Tags",
            "add " + path + " PostInputNotificationOnAnatomy",
        };
    }

    // A radio button of the Tools group, clicked on, as the tool bar does ("<name>Toggled" true).
    public static string[] Tool(string name)
    {
        string path = "Tools/" + name;
        return new[]
        {
            "new " + path,
            "set " + path + " Transform.localPosition 100,100,100",
            "add " + path + " BoxCollider",
            "add " + path + " UI_RadioButton",
            "set " + path + " UI_RadioButton.toggleGroupName Tools",
            "set " + path + " UI_RadioButton.buttonName " + name,
            "frames 2",
            "send " + path + " OnClick",
            "frames 1",
        };
    }

    public static string[] All(params string[][] parts)
    {
        var all = new List<string>();
        foreach (string[] part in parts) all.AddRange(part);
        return all.ToArray();
    }
}
