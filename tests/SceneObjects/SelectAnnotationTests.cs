using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class SelectAnnotationTests : AnatomyScene
{
    // The CA scene with a note and a callout made as a lesson makes them: the scene's note and callout controllers
    // put their prefabs in, whose inputs post "ClickNote" / "ClickCallout" when clicked.
    void Annotations()
    {
        Scene();
        var note = new NoteData { guid = System.Guid.NewGuid(), text = "Hello", viewportPosition = new Vector2(0.1f, 0.2f), fontSize = 24 };
        Post("MakeNote", note);
        var callout = new CalloutData { parentObjectID = "Skull\tBone1", text = "Nasal bone", rootPosition = new Vector3(0, 0, -1), labelPosition = new Vector3(2, 2, -2) };
        Post("MakeCallout", callout);
        Run("wait 0.5");
    }

    /// <summary>The one made from the prefab (the scene's copy under Prefabs is not it).</summary>
    static GameObject Made<T>() where T : Component
    {
        foreach (T c in Object.FindObjectsOfType<T>())
            if (c.transform.parent != null && c.transform.parent.name != "Prefabs") return c.gameObject;
        return null;
    }

    [Fact]
    public void ClickingANoteOrACalloutSelectsIt()
    {
        if (Isolated()) return;
        Annotations();
        GameObject note = Made<Note>(), callout = Made<Callout>();

        Click(note.transform.Find("Input").gameObject);
        Assert.Equal(new[] { note }, CASelection.use.selection);
        Assert.Equal(CASelection.SelectionType.note, CASelection.use.selectionType);

        Click(callout.transform.Find("Label/Input").gameObject);
        Assert.Equal(new[] { callout }, CASelection.use.selection);
        Assert.Equal(CASelection.SelectionType.callout, CASelection.use.selectionType);

        // in viewer mode clicks select nothing
        Click("UI Root/ModeSwitch");
        Click(note.transform.Find("Input").gameObject);
        Assert.Empty(CASelection.use.selection);
    }

    /// <summary>A landmark pin on Bone1, as the landmark controller shows one from its data.</summary>
    GameObject Pin(int frame, float y)
    {
        var data = new LandmarkData { parentObjectID = "Skull\tBone1", frame = frame, show = true, localPosition = new Vector3(0f, y, 0f) };
        return Get<Landmarks>(Bone1).AddLandmark(data).gameObject;
    }

    [Fact]
    public void ClickingALandmarkSelectsItAndCtrlClickingAddsAnother()
    {
        if (Isolated()) return;
        Scene();
        GameObject nasion = Pin(3, 1f), inion = Pin(4, -1f);
        Run("frames 2");

        Click(nasion);
        Assert.Equal(new[] { nasion }, CASelection.use.selection);
        Assert.Equal(CASelection.SelectionType.landmark, CASelection.use.selectionType);

        Input.Hold(KeyCode.LeftControl, true);
        Run("frames 1");
        Click(inion);
        Assert.Equal(2, CASelection.use.selection.Count);
        Click(nasion);
        Assert.Equal(new[] { inion }, CASelection.use.selection);
    }
}
