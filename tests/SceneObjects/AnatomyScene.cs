// The scene-object, selection and camera tests share the CA scene (its focus camera, camera tools, author tool bar,
// background fall-through, selection and controllers) with two anatomy objects of the model "Skull" under the anatomy
// root, past the scene's start-up (the presenter's first slide).
using UnityEngine;

public abstract class AnatomyScene : SceneTest
{
    protected const string Bone1 = "AnatomyRoot/Skull/Bone1", Bone2 = "AnatomyRoot/Skull/Bone2";

    /// <summary>The CA scene (editor mode unless told otherwise) with Bone1 at x = -1 and Bone2 at x = 1, settled.</summary>
    protected void Scene(bool editor = true)
    {
        CAScene(editor);
        Bone("Bone1", -1f);
        Bone("Bone2", 1f);
        Settle();
    }

    /// <summary>Lets the scene's start-up run out: the presenter makes the first slide (after 0.1 s) and starts over at
    /// it half a second later, a two-second transition of the anatomy, the camera and the colours.</summary>
    protected void Settle()
    {
        Run("wait 3");
    }
}
