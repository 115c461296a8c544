// The CA scene the session tests share: the Player started (with the web-service stand-in) in editor mode, two anatomy
// objects of the model "Skull", and what a user makes in a lesson; the tool bar's Save, Save As, Open and Menu buttons,
// the unsaved-changes guard and the open-session and Save-As windows are the scene's. Sessions are input: the tests
// write them in their data folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

public abstract class SessionScene : WebServiceTest
{
    protected const string Bone1 = "Skull\tBone1", Bone2 = "Skull\tBone2";
    protected const string Window = "UI Root/FocusMenu/OpenSession(Clone)";
    protected const string SaveAs = "UI Root/FocusMenu/SaveAs(Clone)";

    /// <summary>A folder of the test's own for session files.</summary>
    protected string Folder(string name = "Sessions")
    {
        string folder = Path.Combine(dataFolder, "home", "Documents", name);
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>The anatomy objects Bone1 (at x = -1) and Bone2 (at x = 1), shown as a new session shows them (what the
    /// anatomy builder's Go does, which lets the session be saved).</summary>
    protected void Bones()
    {
        Bone("Bone1", -1f, forceActive: false);
        Bone("Bone2", 1f, forceActive: false);
        Run("frames 1");
        SessionManager.use.sessionCanBeSaved = SessionManager.use.sessionCanBeSavedAs = true;
        SceneObjectController.use.SetActiveObjectList(new List<string> { Bone1, Bone2 });
    }

    /// <summary>The file the S3 stand-in keeps for an object key of the sessions bucket.</summary>
    protected string S3Object(string key)
    {
        return Path.Combine(new[] { dataFolder, "web", "s3.service-host.example", "ca-user-sessions" }.Concat(key.Split('/')).ToArray());
    }

    /// <summary>Save As, the Web tab, the title and description typed, Save.</summary>
    protected void SaveToCloud(string title, string description)
    {
        Click("UI Root/Toolbar/SaveAs");
        Run("wait 1");
        Click(SaveAs + "/Tabs/Web");
        Type(SaveAs + "/Web/Title", title);
        Type(SaveAs + "/Web/Description", description);
        Click(SaveAs + "/Web/Save");
        Run("wait 3");
    }

    /// <summary>Save As, the file name typed in the Local tab's browser (in the folder it starts in), Save.</summary>
    protected void SaveToFile(string name)
    {
        Click("UI Root/Toolbar/SaveAs");
        Run("wait 1");
        Type(SaveAs + "/Local/Browser/FileName", name);
        Click(SaveAs + "/Local/Browser/Save");
        Run("wait 1");
    }

    /// <summary>The rows of the cloud list of the open-session window, by title.</summary>
    protected Dictionary<string, GameObject> WebRows(string list = Window + "/User/List/Table")
    {
        var rows = new Dictionary<string, GameObject>();
        foreach (Transform t in Find(list).transform)
            if (t.gameObject.activeSelf) rows[t.GetComponent<DirectoryItem_Web>().title + (rows.ContainsKey(t.GetComponent<DirectoryItem_Web>().title) ? "'" : "")] = t.gameObject;
        return rows;
    }

    protected string WebRow(string title) { return "\"" + Window + "/User/List/Table/" + WebRows()[title].name + "\""; }


    /// <summary>The Player started (with the web-service stand-in) and past its splash, in editor mode.</summary>
    protected void Scene()
    {
        CAScene();
    }

    /// <summary>The scene with both objects shown, as a new session shows them.</summary>
    protected void FullScene()
    {
        Scene();
        Bones();
        // the new session's camera frames the objects over two seconds
        Run("wait 2.5");
    }

    protected static List<Note> ShownNotes()
    {
        var notes = new List<Note>();
        foreach (Transform t in GameObject.FindWithTag("NoteRoot").transform)
            if (t.GetComponent<Note>() != null && t.gameObject.activeInHierarchy) notes.Add(t.GetComponent<Note>());
        return notes;
    }

    protected List<Callout> ShownCallouts(string id)
    {
        return Anatomy(id).GetComponentsInChildren<Callout>().ToList();
    }

    /// <summary>What MakeLesson made is all shown again: both objects, Bone1 moved and turned and blue, Bone2 red with
    /// its callout, the note, the landmark, the title, and the slides (their guids).</summary>
    protected void AssertLessonShown(IEnumerable<System.Guid> slides)
    {
        Assert.True(Anatomy(Bone1).activeSelf && Anatomy(Bone2).activeSelf);
        Near(new Vector3(-1f, 2f, 0.5f), Anatomy(Bone1).transform.localPosition);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), Anatomy(Bone1).transform.localRotation) < 0.1f);
        Near(new Vector3(1f, 0f, 0f), Anatomy(Bone2).transform.localPosition);
        NearColor(Color.blue, Anatomy(Bone1).GetComponent<Renderer>().material.color);
        NearColor(Color.red, Anatomy(Bone2).GetComponent<Renderer>().material.color);
        Note note = Assert.Single(ShownNotes());
        Assert.Equal("Look at the jaw", note.text);
        Callout callout = Assert.Single(ShownCallouts(Bone2));
        Assert.Equal("Nasal bone", callout.myInput.value);
        Landmark pin = Assert.Single(Anatomy(Bone1).GetComponentsInChildren<Landmark>());
        Assert.Equal("Nasion", pin.label);
        Assert.Equal("Skull lesson", SessionManager.use.currentSessionTitle);
        Assert.Equal("Bones of the skull", SessionManager.use.currentSessionDiscription);
        Assert.Equal(slides.OrderBy(g => g), PresenterController.use.GetAllSlideData().Select(d => d.guid).OrderBy(g => g));
    }

    /// <summary>What a user makes in the editor (the move tool's, the inspector's, the note, callout and landmark tools'
    /// and the Save-As inputs' notifications and calls): Bone1 moved, turned and coloured blue, Bone2 coloured red, a
    /// note, a callout on Bone2, a landmark on Bone1, the title and description, all stored in the first slide, and a
    /// second slide.</summary>
    protected void MakeLesson()
    {
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone1, new Vector3(-1f, 2f, 0.5f), Quaternion.Euler(0f, 90f, 0f)));
        AppearanceController.use.SetColor(Color.red, new List<GameObject> { Anatomy(Bone2) });
        AppearanceController.use.SetColor(new Color(0f, 0f, 1f), new List<GameObject> { Anatomy(Bone1) });
        Post("MakeNote", new NoteData { guid = System.Guid.NewGuid(), text = "Look at the jaw", viewportPosition = new Vector2(0.1f, 0.2f), fontSize = 24, backgroundColor = new Color(1, 1, 0, 0.5f) });
        Post("MakeCallout", new CalloutData { parentObjectID = Bone2, text = "Nasal bone", rootPosition = new Vector3(1, 0, -0.5f), rootRotation = Quaternion.identity, labelPosition = new Vector3(2, 1, -2f), labelRotation = Quaternion.identity });
        Post("RestoreLandmarks", new List<LandmarkData> { new LandmarkData { parentObjectID = Bone1, frame = 1, label = "Nasion", color = Color.green, localPosition = new Vector3(0.3f, 0.5f, -0.5f) } });
        Post("SetSessionTitle", "Skull lesson");
        Post("SetSessionDisc", "Bones of the skull");
        Run("wait 1");
        // the first slide's Apply stores the lesson in it (an opened session goes to its first slide), and a second slide
        PresenterController.use.firstSlide.gameObject.SendMessage("ClickOnApply");
        Post("ClickOnMakeNewSlide", 1);
        Run("wait 1");
    }
}
