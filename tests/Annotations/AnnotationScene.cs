// The CA scene the annotation tests share (notes, callouts, landmarks, labels, tags, tooltips): editor mode, with the
// scene's note, callout and landmark controllers and prefabs, its focus camera and author tool bar, over the model
// "Head" a user builds (Skull, a 2x2x2 box at the origin, and Jaw beside it when asked for).
using UnityEngine;
using Xunit;

public abstract class AnnotationScene : SceneTest
{
    protected const string Skull = "AnatomyRoot/Head/Skull", Jaw = "AnatomyRoot/Head/Jaw";
    protected const string SkullID = "Head\tSkull", JawID = "Head\tJaw";

    /// <summary>The CA scene in editor mode with Skull ("Skull bone") at the origin and, if asked, Jaw ("Mandible") at
    /// x = 4, opened as a lesson and settled: the presenter has made its starting slide and started over on it, and the
    /// author tool bar has set itself up (Pan).</summary>
    protected void Scene(bool jaw = false)
    {
        CAScene();
        Bone("Skull", 0f, "Head", "Skull bone", size: 2f);
        if (jaw) Bone("Jaw", 4f, "Head", "Mandible");
        OpenLesson(jaw ? new[] { SkullID, JawID } : new[] { SkullID });
    }

    /// <summary>The tool bar's Undo.</summary>
    protected void Undo() { Click("UI Root/Toolbar/Undo"); }

    /// <summary>The mouse rests on an object (a pin) where Click finds it, as long as the tooltip delay.</summary>
    protected void Hover(GameObject go)
    {
        Reach(go);
        Run("wait 1.5");
    }

    /// <summary>The stylus (no device here: it stays where it is put), 5 units in front of the origin.</summary>
    protected void Stylus()
    {
        Run("new Stylus",
            "add Stylus zSpaceStylus",
            "set Stylus zSpaceStylus.enabled false",
            "set Stylus Transform.position 0,0,-5");
    }
}
