// The inspector bar of the CA scene (the controller with its panels, the scroll container, and the widget prefabs it
// instantiates), in editor mode, over a model the user picks from with the mouse through the focus camera.
using System.Linq;
using BrideDor;
using UnityEngine;

public abstract class InspectorTest : AnatomyTest
{
    /// <summary>Where the model's objects are: under the anatomy root, as streamed models are.</summary>
    protected const string Model = "AnatomyRoot/Body/";

    /// <summary>Editor mode (the CA scene with its inspector bar and annotation controllers), the model "Body" (heart
    /// at x = -1, lung at x = 1).</summary>
    protected void Editor()
    {
        CAScene();
        Run("frames 1");
        ViewerEditorController.Init();
        Bone("heart", -1f, "Body", "Heart");
        Bone("lung", 1f, "Body", "Lung");
        Run("frames 40");
    }

    /// <summary>Clicks an object with the left mouse button where the focus camera shows it.</summary>
    protected void Pick(string path)
    {
        Vector3 at = OnScreen(path);
        Run("mouse " + F(at.x) + " " + F(at.y) + " 0", "wait 2");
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

    /// <summary>Clicks a button of the shown widgets (left button, or the mouse button given): an action button by name, a
    /// swatch or a group button by text.</summary>
    protected void Press(string name, int button = 0)
    {
        GameObject go = Content.GetComponentsInChildren<ActionButton>().Select(b => b.gameObject).FirstOrDefault(b => b.name == name)
            ?? Content.GetComponentsInChildren<ColorSwatch>().Select(s => s.gameObject).FirstOrDefault(s => s.GetComponent<ColorSwatch>().tooltip == name)
            ?? Content.GetComponentsInChildren<SimpleButtons>().Select(s => s.gameObject).First(s => s.GetComponent<SimpleButtons>().text == name);
        Click(go, button);
        Run("wait 2");
    }
}
