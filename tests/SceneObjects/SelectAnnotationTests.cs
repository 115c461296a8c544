using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class SelectAnnotationTests : PlayerTest
{
    // The note and callout prefabs as the annotation tests build them, with the input that posts "ClickNote" /
    // "ClickCallout" when clicked (a PostInputNotification named "Note" / "Callout"), and the selectors.
    void Scene(bool editor = true)
    {
        Run("add Settings ProductManager",
            "set Settings ProductManager.product ObvoRa",
            "new _ControllerRoot",
            "set _ControllerRoot Transform.tag ControllerRoot",
            "add _ControllerRoot CASelection",
            "add _ControllerRoot SelectNote",
            "add _ControllerRoot Selectcallout",
            "new SimState",
            "add SimState ObvoRaSimState",
            "set SimState ObvoRaSimState.isAuthoring " + editor,
            "new Focus/Camera",
            "set Focus/Camera Transform.tag MainCamera",
            "set Focus/Camera Transform.localPosition 0,0,-10",
            "add Focus/Camera Camera",
            "add Focus/Camera FocusCamera",
            "new Anatomy/Bundle/Skull",
            "add Anatomy/Bundle/Skull SceneObject",
            "set Anatomy/Bundle/Skull SceneObject.myID Skull",
            "set Anatomy/Bundle/Skull SceneObject.forceActive true",
            "new \"UI Root/NoteRoot\"",
            "set \"UI Root/NoteRoot\" Transform.tag NoteRoot",
            "new Note/Background",
            "new Note/Input",
            "add Note UIPanel",
            "add Note/Background UISprite",
            "add Note/Input BoxCollider",
            "add Note/Input UILabel",
            "add Note/Input UIInput",
            "add Note/Input UI_ExpandTextUntil",
            "add Note/Input PostInputNotification",
            "set Note/Input PostInputNotification.appendMessageWith Note",
            "add Note NoteTransition",
            "add Note Note",
            "set Note Note.myBackground #Note/Background:UISprite",
            "set Note Note.textClamper #Note/Input:UI_ExpandTextUntil",
            "prefab Note Notes/Note",
            "add _ControllerRoot NoteController",
            "set _ControllerRoot NoteController.notePrefab #Note",
            "new Callout/Label/Input/Text",
            "new Callout/Lead",
            "add Callout/Label UIPanel",
            "add Callout/Label/Input UISprite",
            "add Callout/Label/Input BoxCollider",
            "add Callout/Label/Input/Text UILabel",
            "add Callout/Label/Input UIInput",
            "add Callout/Label/Input PostInputNotification",
            "set Callout/Label/Input PostInputNotification.appendMessageWith Callout",
            "add Callout/Lead MeshRenderer",
            "add Callout/Lead MegaShapeLine",
            "add Callout Callout",
            "set Callout Callout.myInput #Callout/Label/Input:UIInput",
            "set Callout Callout.myBackground #Callout/Label/Input:UISprite",
            "set Callout Callout.myLead #Callout/Lead",
            "set Callout Callout.labelPanel #Callout/Label",
            "add Callout CalloutTransition",
            "set Callout CalloutTransition.myPanel #Callout/Label:UIPanel",
            "set Callout CalloutTransition.myLine #Callout/Lead:MegaShapeLine",
            "prefab Callout Callouts/Callout",
            "add _ControllerRoot CalloutController",
            "set _ControllerRoot CalloutController.calloutPrefab #Callout",
            "frames 2");
        var note = new NoteData { guid = System.Guid.NewGuid(), text = "Hello", viewportPosition = new Vector2(0.1f, 0.2f), fontSize = 24 };
        NotificationCenter.DefaultCenter().PostNotification(null, "MakeNote", note);
        var callout = new CalloutData { parentObjectID = "Skull", text = "Nasal bone", rootPosition = new Vector3(0, 0, -1), labelPosition = new Vector3(2, 2, -2) };
        NotificationCenter.DefaultCenter().PostNotification(null, "MakeCallout", callout);
        Run("wait 0.5");
    }

    static GameObject Made<T>() where T : Component
    {
        foreach (T c in Object.FindObjectsOfType<T>())
            if (c.transform.parent != null) return c.gameObject;
        return null;
    }

    [Fact]
    public void ClickingANoteOrACalloutSelectsIt()
    {
        if (Isolated()) return;
        Scene();
        GameObject note = Made<Note>(), callout = Made<Callout>();

        note.transform.Find("Input").SendMessage("OnClick");
        Assert.Equal(new[] { note }, CASelection.use.selection);
        Assert.Equal(CASelection.SelectionType.note, CASelection.use.selectionType);

        callout.transform.Find("Label/Input").SendMessage("OnClick");
        Assert.Equal(new[] { callout }, CASelection.use.selection);
        Assert.Equal(CASelection.SelectionType.callout, CASelection.use.selectionType);

        // in viewer mode clicks select nothing
        ObvoRaSimState.use.isAuthoring = false;
        Run("frames 1");
        note.transform.Find("Input").SendMessage("OnClick");
        Assert.Empty(CASelection.use.selection);
    }

    // A landmark pin on an anatomy object, as the landmark controller shows it: head and shaft, a collider, and
    // the object's Landmarks holding its data.
    void Pin(string name, int frame, float y)
    {
        string pin = "Anatomy/Bundle/Skull/" + name;
        Run("new " + pin + "/Head", "add " + pin + "/Head MeshRenderer",
            "new " + pin + "/Shaft", "add " + pin + "/Shaft MeshRenderer",
            "set " + pin + " Transform.localPosition 0," + y + ",0",
            "add " + pin + " SphereCollider",
            "add " + pin + " LandmarkAppearance",
            "set " + pin + " LandmarkAppearance.pinHead #" + pin + "/Head",
            "set " + pin + " LandmarkAppearance.shaft #" + pin + "/Shaft",
            "add " + pin + " PelteTo.Landmark",
            "set " + pin + " PelteTo.Landmark.head #" + pin + "/Head",
            "set " + pin + " PelteTo.Landmark.shaft #" + pin + "/Shaft",
            "set " + pin + " PelteTo.Landmark.frame " + frame);
    }

    [Fact]
    public void ClickingALandmarkSelectsItAndCtrlClickingAddsAnother()
    {
        if (Isolated()) return;
        Run("new SimState",
            "add SimState ObvoRaSimState",
            "set SimState ObvoRaSimState.isAuthoring true",
            "new _ControllerRoot",
            "set _ControllerRoot Transform.tag ControllerRoot",
            "add _ControllerRoot CASelection",
            "add _ControllerRoot SelectedLandmark",
            "new Anatomy/Bundle/Skull",
            "add Anatomy/Bundle/Skull MeshRenderer",
            "add Anatomy/Bundle/Skull SceneObject",
            "set Anatomy/Bundle/Skull SceneObject.myID Skull",
            "set Anatomy/Bundle/Skull SceneObject.forceActive true",
            "add Anatomy/Bundle/Skull PelteTo.Appearance",
            "add Anatomy/Bundle/Skull Landmarks");
        Pin("Nasion", 3, 1f);
        Pin("Inion", 4, -1f);
        Run("frames 2",
            "set Anatomy/Bundle/Skull/Nasion PelteTo.Landmark.parentID Skull",
            "set Anatomy/Bundle/Skull/Inion PelteTo.Landmark.parentID Skull");

        Run("send Anatomy/Bundle/Skull/Nasion OnClick");
        Assert.Equal(new[] { Find("Anatomy/Bundle/Skull/Nasion") }, CASelection.use.selection);
        Assert.Equal(CASelection.SelectionType.landmark, CASelection.use.selectionType);

        Input.Hold(KeyCode.LeftControl, true);
        Run("frames 1", "send Anatomy/Bundle/Skull/Inion OnClick");
        Assert.Equal(2, CASelection.use.selection.Count);
        Run("send Anatomy/Bundle/Skull/Nasion OnClick");
        Assert.Equal(new[] { Find("Anatomy/Bundle/Skull/Inion") }, CASelection.use.selection);
    }
}
