// The inspector bar as the CA scene holds it (the controller with its panels, the scroll container, and the widget
// prefabs it instantiates), in editor mode, over a model the user picks from with the mouse through the focus camera.
using System.Globalization;
using System.Linq;
using BrideDor;
using UnityEngine;

public abstract class InspectorTest : AnatomyTest
{
    const string Cam = "FocusPoint/MainCamera";

    /// <summary>Where the model's objects are: under the anatomy root, as streamed models are.</summary>
    protected const string Model = "Anatomy/Body/";

    /// <summary>A widget prefab: a UIWidget with the component, its title label and line.</summary>
    void Widget(string name, string component)
    {
        string p = "Prefabs/" + name;
        Run("new " + p + "/Title", "add " + p + " UIWidget", "add " + p + "/Title UILabel", "new " + p + "/Line", "add " + p + "/Line UISprite",
            "add " + p + " " + component, "set " + p + " " + component + ".containerLabelWidget #" + p + "/Title:UILabel",
            "set " + p + " " + component + ".line #" + p + "/Line:UISprite");
    }

    /// <summary>A child "Label" with a UILabel and its I2 localizer.</summary>
    void Label(string p)
    {
        Run("new " + p + "/Label", "add " + p + "/Label UILabel", "add " + p + "/Label I2.Loc.Localize");
    }

    void WidgetPrefabs()
    {
        Widget("LabelWidget", "ObjectLabelWidget");
        Run("new Prefabs/LabelWidget/Input", "add Prefabs/LabelWidget/Input UILabel", "add Prefabs/LabelWidget/Input BoxCollider",
            "add Prefabs/LabelWidget/Input UIButton", "add Prefabs/LabelWidget/Input UIInput",
            "set Prefabs/LabelWidget ObjectLabelWidget.textInputBox #Prefabs/LabelWidget/Input:UIInput");

        Run("new Prefabs/Swatch", "add Prefabs/Swatch UISprite", "add Prefabs/Swatch BoxCollider", "add Prefabs/Swatch UIButton");
        Label("Prefabs/Swatch");
        Run("add Prefabs/Swatch ColorSwatch", "set Prefabs/Swatch ColorSwatch.myTooltip #Prefabs/Swatch/Label:UILabel");
        Widget("AppearanceWidget", "AppearanceWidget");
        Run("new Prefabs/AppearanceWidget/Slider/Thumb", "add Prefabs/AppearanceWidget/Slider/Thumb BoxCollider",
            "add Prefabs/AppearanceWidget/Slider UI_HorizontalSlider",
            "set Prefabs/AppearanceWidget/Slider UI_HorizontalSlider.sliderThumb #Prefabs/AppearanceWidget/Slider/Thumb",
            "set Prefabs/AppearanceWidget/Slider UI_HorizontalSlider.maxPosition 100",
            "set Prefabs/AppearanceWidget AppearanceWidget.slider #Prefabs/AppearanceWidget/Slider:UI_HorizontalSlider",
            "set Prefabs/AppearanceWidget AppearanceWidget.swatchPrefab #Prefabs/Swatch");

        Run("new Prefabs/ActionButton/Icon", "add Prefabs/ActionButton/Icon UISprite", "new Prefabs/ActionButton/Background",
            "add Prefabs/ActionButton/Background UISprite", "add Prefabs/ActionButton BoxCollider", "add Prefabs/ActionButton UIButton",
            "set Prefabs/ActionButton UIButton.tweenTarget #Prefabs/ActionButton/Icon", "add Prefabs/ActionButton SetAllButtonsEnabledState");
        Label("Prefabs/ActionButton");
        Run("add Prefabs/ActionButton ActionButton", "set Prefabs/ActionButton ActionButton.myIcon #Prefabs/ActionButton/Icon:UISprite",
            "set Prefabs/ActionButton ActionButton.myTooltip #Prefabs/ActionButton/Label:UILabel");
        Widget("ActionsWidget", "ActionsWidget");
        Run("set Prefabs/ActionsWidget ActionsWidget.actionButtonPrefab #Prefabs/ActionButton");

        Run("new Prefabs/GroupButton/Label", "add Prefabs/GroupButton/Label UILabel", "add Prefabs/GroupButton UIWidget",
            "add Prefabs/GroupButton BoxCollider", "add Prefabs/GroupButton UIButton", "add Prefabs/GroupButton SimpleButtons",
            "set Prefabs/GroupButton SimpleButtons.myLabel #Prefabs/GroupButton/Label:UILabel");
        Widget("GroupsWidget", "ButtonGroupWidget");
        Run("set Prefabs/GroupsWidget ButtonGroupWidget.buttonPrefab #Prefabs/GroupButton");
        foreach (string[] b in new[] { new[] { "EditGroups", "editGroupsButton" }, new[] { "NoGroupsEdit", "noGroupsButton_Edit" },
            new[] { "AddGroup", "addGroupButton" }, new[] { "NoGroupsAdd", "noGroupsButton_Add" }, new[] { "NoGroups", "noGroups" } })
            Run("new Prefabs/GroupsWidget/" + b[0], "add Prefabs/GroupsWidget/" + b[0] + " BoxCollider",
                "set Prefabs/GroupsWidget ButtonGroupWidget." + b[1] + " #Prefabs/GroupsWidget/" + b[0]);

        Widget("Done", "InspectorDoneButton");
        Run("add Prefabs/Done BoxCollider", "add Prefabs/Done UIButton", "add Prefabs/Done SimpleTooltip");

        Run("new Prefabs/ToggleButton/Icon", "add Prefabs/ToggleButton/Icon UISprite", "add Prefabs/ToggleButton BoxCollider",
            "add Prefabs/ToggleButton UIButton");
        Label("Prefabs/ToggleButton");
        Run("add Prefabs/ToggleButton Inspector_ToggleButton", "set Prefabs/ToggleButton Inspector_ToggleButton.myIcon #Prefabs/ToggleButton/Icon:UISprite",
            "set Prefabs/ToggleButton Inspector_ToggleButton.myTooltip #Prefabs/ToggleButton/Label:UILabel");
        Widget("ToggleWidget", "ToggleWidget");
        Run("set Prefabs/ToggleWidget ToggleWidget.buttonPrefab #Prefabs/ToggleButton");

        foreach (string p in new[] { "LabelWidget", "Swatch", "AppearanceWidget", "ActionButton", "ActionsWidget", "GroupButton", "GroupsWidget", "Done", "ToggleButton", "ToggleWidget" })
            Run("prefab Prefabs/" + p + " Inspector/" + p);
    }

    /// <summary>The inspector bar: its controller with every panel, and the container the widgets go in.</summary>
    void InspectorBar()
    {
        WidgetPrefabs();
        Run("new \"UI Root/Inspector/Content\"", "add \"UI Root/Inspector\" UIWidget", "set \"UI Root/Inspector\" UIWidget.width 1200",
            "add \"UI Root/Inspector/Content\" UIWidget", "add \"UI Root/Inspector/Content\" InspectorWidgetScrollContainer",
            "new Inspector", "add Inspector InspectorController");
        foreach (string f in new[] { "labelWidgetPrefab LabelWidget", "appearanceWidgetPrefab AppearanceWidget", "groupsWidgetPrefab GroupsWidget",
            "actionWidgetPrefab ActionsWidget", "doneButtonePrefab Done", "radioGroupPrefab ToggleWidget" })
            Run("set Inspector InspectorController." + f.Split(' ')[0] + " #Prefabs/" + f.Split(' ')[1]);
        foreach (string panel in new[] { "Inspector_General", "Inspector_Anatomy", "Inspector_Landmark", "Inspector_Note", "Inspector_Callout",
            "Inspector_GroupEdit", "Inspector_EditGroupList" })
            Run("add Inspector " + panel);
    }

    /// <summary>An anatomy object of the model "Body": a unit box at x with its scene-object parts, label and landmarks.</summary>
    protected void Organ(string name, float x, string label)
    {
        string p = Model + name;
        Run("new " + p, "set " + p + " Transform.localPosition " + x.ToString(CultureInfo.InvariantCulture) + ",0,0",
            "add " + p + " MeshRenderer", "get " + p + " MeshRenderer.material", "add " + p + " BoxCollider", "add " + p + " SceneObject",
            "set " + p + " SceneObject.forceActive true", "add " + p + " PelteTo.Appearance", "add " + p + " PositionAndOrientation",
            "add " + p + " PelteTo.Label", "set " + p + " Label.label " + label, "add " + p + " Landmarks", "add " + p + " Tags",
            "add " + p + " PostInputNotificationOnAnatomy");
    }

    /// <summary>The landmark pin prefab (head, shaft, collider) and the ghost, on a landmarks controller with landmark selection.</summary>
    protected static string[] LandmarkParts()
    {
        return new[] { "new Pin/Head", "new Pin/Shaft", "add Pin/Head MeshRenderer", "add Pin/Shaft MeshRenderer", "add Pin CapsuleCollider",
            "add Pin LandmarkAppearance", "set Pin LandmarkAppearance.pinHead #Pin/Head", "set Pin LandmarkAppearance.shaft #Pin/Shaft",
            "add Pin LandmarkTransition", "add Pin Landmark", "set Pin Landmark.head #Pin/Head", "set Pin Landmark.shaft #Pin/Shaft",
            "add Pin PostInputNotification", "set Pin PostInputNotification.appendMessageWith OnLandmark", "prefab Pin Landmarks/Pin",
            "new Ghost", "prefab Ghost Landmarks/Ghost", "add Landmarks LandmarksController", "set Landmarks LandmarksController.pinPrefab #Pin",
            "set Landmarks LandmarksController.ghostPrefab #Ghost", "add ControllerRoot SelectedLandmark" };
    }

    /// <summary>The note prefab (a click on its text posts "ClickNote"), the note root and the note controller with note selection.</summary>
    protected static string[] NoteParts()
    {
        return new[] { "new \"UI Root/NoteRoot\"", "set \"UI Root/NoteRoot\" Transform.tag NoteRoot", "new Note/Background", "new Note/Input",
            "add Note UIPanel", "add Note/Background UISprite", "add Note/Input BoxCollider", "add Note/Input UILabel", "add Note/Input UIInput",
            "add Note/Input UI_ExpandTextUntil", "add Note/Input PostInputNotification", "set Note/Input PostInputNotification.appendMessageWith Note",
            "add Note NoteTransition", "add Note Note", "set Note Note.myBackground #Note/Background:UISprite",
            "set Note Note.textClamper #Note/Input:UI_ExpandTextUntil", "prefab Note Notes/Note", "add Notes NoteController",
            "set Notes NoteController.notePrefab #Note", "add Notes SelectNote" };
    }

    /// <summary>The callout prefab (label, input posting "ClickCallout", leader line) and the callout controller with callout selection.</summary>
    protected static string[] CalloutParts()
    {
        return new[] { "new Callout/Label/Input/Text", "new Callout/Lead", "add Callout/Label UIPanel", "add Callout/Label/Input UISprite",
            "add Callout/Label/Input BoxCollider", "add Callout/Label/Input/Text UILabel", "add Callout/Label/Input UIInput",
            "new Callout/Label/Input/Highlight", "add Callout/Label/Input/Highlight UISprite", "add Callout/Label/Input UIButton",
            "set Callout/Label/Input UIButton.tweenTarget #Callout/Label/Input/Highlight", "add Callout/Label/Input Callout_HandleSelection",
            "set Callout/Label/Input Callout_HandleSelection.myButton #Callout/Label/Input:UIButton",
            "set Callout/Label/Input Callout_HandleSelection.myInput #Callout/Label/Input:UIInput",
            "add Callout/Label/Input PostInputNotification", "set Callout/Label/Input PostInputNotification.appendMessageWith Callout",
            "add Callout/Label DragCallout_Mouse", "set Callout/Label DragCallout_Mouse.myBackground #Callout/Label/Input",
            "add Callout/Lead MeshRenderer", "add Callout/Lead MegaShapeLine", "add Callout/Lead Callout_Updateleader",
            "set Callout/Lead Callout_Updateleader.reference #Callout/Label/Input:UISprite", "add Callout Callout",
            "set Callout Callout.myInput #Callout/Label/Input:UIInput", "set Callout Callout.myBackground #Callout/Label/Input:UISprite",
            "set Callout Callout.myLead #Callout/Lead", "set Callout Callout.labelPanel #Callout/Label", "add Callout CalloutTransition",
            "set Callout CalloutTransition.myPanel #Callout/Label:UIPanel", "set Callout CalloutTransition.myLine #Callout/Lead:MegaShapeLine",
            "add Callout Callout_Scale", "prefab Callout Callouts/Callout", "add Callouts CalloutController",
            "set Callouts CalloutController.calloutPrefab #Callout", "add Callouts Selectcallout" };
    }

    protected static void Post(string name, object data) { NotificationCenter.DefaultCenter().PostNotification(null, name, data); }

    /// <summary>Editor mode, the focus camera with NGUI's camera, the Pan tool and selection, the annotation parts
    /// given, the model (heart at x = -1, lung at x = 1), the inspector bar and an undo button.</summary>
    protected void Editor(params string[][] parts)
    {
        Scene();
        Run("add ControllerRoot ObvoRa.CASelection", "new SimState", "add SimState ObvoRaSimState", "set SimState ObvoRaSimState.isAuthoring true",
            "new " + Cam, "set " + Cam + " Transform.tag MainCamera", "add " + Cam + " Camera", "add " + Cam + " UICamera", "set " + Cam + " Transform.localPosition 0,0,-5",
            "new Background", "add Background PostInputNotification", "set Background PostInputNotification.appendMessageWith OnBackground",
            "add Background SetBackgroundAsFallthrough",
            "new ActionPanel/Pan", "set ActionPanel Transform.position 0,100,0", "add ActionPanel/Pan BoxCollider", "add ActionPanel/Pan UI_RadioButton",
            "set ActionPanel/Pan UI_RadioButton.toggleGroupName ActionPanel", "set ActionPanel/Pan UI_RadioButton.buttonName Pan",
            "set ActionPanel/Pan UI_RadioButton.isDefault true", "new Selection", "add Selection SelectedAnatomy",
            "new Anatomy/Body", "add Anatomy/Body AssetName", "set Anatomy/Body AssetName.assetName Body");
        foreach (string[] part in parts) Run(part);
        Organ("heart", -1f, "Heart");
        Organ("lung", 1f, "Lung");
        InspectorBar();
        Run("new UndoButton", "add UndoButton UIButtonMessage", "set UndoButton UIButtonMessage.target #ControllerRoot",
            "set UndoButton UIButtonMessage.functionName Undo", "frames 40");
    }

    /// <summary>Clicks an object with the left mouse button where the focus camera shows it.</summary>
    protected void Pick(string path)
    {
        Vector3 at = Find(Cam).GetComponent<Camera>().WorldToScreenPoint(Find(path).transform.position);
        Run("mouse " + at.x.ToString(CultureInfo.InvariantCulture) + " " + at.y.ToString(CultureInfo.InvariantCulture) + " 0", "wait 2");
    }

    protected static Transform Content { get { return Find("UI Root/Inspector/Content").transform; } }

    /// <summary>The widgets shown, by prefab, in order.</summary>
    protected static string[] Shown()
    {
        return Content.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name.Replace("(Clone)", "")).ToArray();
    }

    protected static T Shown<T>(int index = 0) where T : Component
    {
        return Content.GetComponentsInChildren<T>().Where(w => w.transform.parent == Content).ElementAt(index);
    }

    /// <summary>Clicks a button of the shown widgets (left button, or the touch ID given): an action button by name, a
    /// swatch or a group button by text.</summary>
    protected void Press(string name, int touchID = -1)
    {
        GameObject go = Content.GetComponentsInChildren<ActionButton>().Select(b => b.gameObject).FirstOrDefault(b => b.name == name)
            ?? Content.GetComponentsInChildren<ColorSwatch>().Select(s => s.gameObject).FirstOrDefault(s => s.GetComponent<ColorSwatch>().tooltip == name)
            ?? Content.GetComponentsInChildren<SimpleButtons>().Select(s => s.gameObject).First(s => s.GetComponent<SimpleButtons>().text == name);
        UICamera.currentTouchID = touchID; // which mouse button NGUI delivers the click for
        go.SendMessage("OnClick");
        Run("wait 2");
    }
}
