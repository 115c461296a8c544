// Shared build-up of the anatomy tests: the CA scene, with content (manifests, sessions) written to the data path's
// Resources folder.

public abstract class AnatomyTest : SceneTest
{
    /// <summary>The CA scene (viewer mode); the viewer/editor switch exists from the start-up on.</summary>
    protected void Scene()
    {
        CAScene(false);
        Run("frames 1");
        ViewerEditorController.Init();
    }
}
