// Shared build-up of the anatomy tests: the CA scene, a small anatomy model, and content (manifests, sessions) written to
// the data path's Resources folder.
using UnityEngine;

public abstract class AnatomyTest : SceneTest
{
    /// <summary>The CA scene (viewer mode); the viewer/editor switch exists from the start-up on.</summary>
    protected void Scene()
    {
        CAScene(false);
        Run("frames 1");
        ViewerEditorController.Init();
    }

    /// <summary>The model "Body": one scene object per name.</summary>
    protected void Body(params string[] names)
    {
        Run("new AnatomyRoot/Body", "add AnatomyRoot/Body AssetName", "set AnatomyRoot/Body AssetName.assetName Body");
        foreach (string n in names) Run("new AnatomyRoot/Body/" + n, "add AnatomyRoot/Body/" + n + " SceneObject");
    }

    protected bool Shown(string name) { return Find("AnatomyRoot/Body/" + name).activeSelf; }
}
