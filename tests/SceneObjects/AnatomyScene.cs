// The scene-object, selection and camera tests share the CA scene (its focus camera, camera tools, author tool bar,
// background fall-through, selection and controllers) with two anatomy objects of the model "Skull" under the anatomy
// root, past the scene's start-up (the presenter's first slide).
using UnityEngine;

public abstract class AnatomyScene : SceneTest
{
    protected const string Bone1 = "AnatomyRoot/Skull/Bone1", Bone2 = "AnatomyRoot/Skull/Bone2";

    /// <summary>The CA scene (editor mode unless told otherwise) with Bone1 at x = -1 and Bone2 at x = 1, opened as a
    /// lesson and settled.</summary>
    protected void Scene(bool editor = true)
    {
        CAScene(editor);
        Bone("Bone1", -1f);
        Bone("Bone2", 1f);
        OpenLesson("Skull\tBone1", "Skull\tBone2");
    }

    /// <summary>Lets the scene's start-up run out: the objects built wake, and the switch to editor mode shows the author
    /// tool bar (in a second).</summary>
    protected void Settle()
    {
        Run("wait 3");
    }
}
