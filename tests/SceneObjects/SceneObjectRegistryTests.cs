/*
 * Checks SceneObjectController as the registry of scene objects keyed by "bundle\tname" IDs. It
 * covers lookup by ID, the active list and how a session's list adds to it, ClearScene, and
 * RemoveGOsFromScene with Undo. It also checks the static SceneObject helpers that split an ID.
 */
using System.Collections.Generic;
using PelteTo;
using UnityEngine;
using Xunit;

public class SceneObjectRegistryTests : AnatomyScene
{
    static SceneObjectController registry { get { return SceneObjectController.use; } }

    [Fact]
    public void ObjectsRegisterByAssetAndNameAndTheActiveListShowsThem()
    {
        if (Isolated()) return;
        CAScene();
        Bone("Bone1", -1f);
        // With forceActive false a bone starts hidden unless its ID is already on the active list.
        Bone("Bone2", 1f, forceActive: false);
        Bone("Bone3", 3f, forceActive: false);
        // the model loader lists what the collection shows before the objects start
        registry.AddObjectToActiveList("Skull\tBone3");
        Run("frames 2");

        Assert.Same(Find(Bone2), registry.GetGOByID("Skull\tBone2"));
        Assert.Equal("Skull\tBone1", Find(Bone1).GetComponent<SceneObject>().myID);
        Assert.True(Find(Bone1).activeSelf);
        Assert.False(Find(Bone2).activeSelf);
        // Bone3 was hidden like Bone2 but was listed before the start, so it shows.
        Assert.True(Find("AnatomyRoot/Skull/Bone3").activeSelf);

        // a session's list shows its objects and keeps the others
        var sessionList = new List<string> { "Skull\tBone2" };
        registry.SetActiveObjectList(sessionList);
        Assert.True(Find(Bone2).activeSelf);
        Assert.True(Find(Bone1).activeSelf && Find("AnatomyRoot/Skull/Bone3").activeSelf);
        // The list passed in is left as it was, and the active count becomes 3 because the session
        // list adds Bone2 to the two already shown.
        Assert.Equal(new[] { "Skull\tBone2" }, sessionList);
        Assert.Equal(3, registry.GetActiveObjects().Count);

        // Moving Bone3 away first shows that ClearScene also resets poses, here back to home
        // (3,0,0).
        Find("AnatomyRoot/Skull/Bone3").transform.localPosition = new Vector3(3f, 2f, 0f);
        registry.ClearScene();
        Assert.Empty(registry.GetAllActiveSceneGOs());
        Assert.Equal(new Vector3(3f, 0f, 0f), Find("AnatomyRoot/Skull/Bone3").transform.localPosition);
    }

    [Fact]
    public void RemovedObjectsComeBackOnUndoAndTheOthersStay()
    {
        if (Isolated()) return;
        CAScene();
        Bone("Bone1", -1f);
        Bone("Bone2", 1f);
        Bone("Bone3", 3f);
        Run("frames 2");

        registry.RemoveGOsFromScene(new List<GameObject> { Find(Bone1), Find(Bone2) });
        Assert.Equal(new[] { "Skull\tBone3" }, registry.GetActiveObjects());

        // Undo restores both removed objects, bringing the count from 1 back to 3.
        Click("UI Root/Toolbar/Undo");
        Assert.Equal(3, registry.GetActiveObjects().Count);
    }

    [Fact]
    public void BadlyFormedIDsGiveEmptyParts()
    {
        if (Isolated()) return;
        Assert.Equal("Skull", SceneObject.GetBundle("Skull\tBone1"));
        Assert.Equal("Bone1", SceneObject.GetGOName("Skull\tBone1"));
        // An ID with no tab has an empty bundle, and one with two tabs has an empty name.
        Assert.Equal(string.Empty, SceneObject.GetBundle("Bone1"));
        Assert.Equal(string.Empty, SceneObject.GetGOName("a\tb\tc"));
    }
}
