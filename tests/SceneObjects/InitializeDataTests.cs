/*
 * Runs an object through the loader's setup path: list its ID as shown, then call
 * InitializeData.SetToData with its default CAData. The first test checks the defaults it applies:
 * the object is shown, tagged, on the "Anatomy" layer, registered by ID, labelled and given a
 * collider, and a click selects it. The second test shows that when an initial session is present,
 * that session's colour and label replace the defaults.
 */
using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class InitializeDataTests : AnatomyScene
{
    /// <summary>A loaded model's object as the loader finds it: a mesh with its renderer, under the model root.</summary>
    void Loaded(string name, float x)
    {
        string path = "AnatomyRoot/Skull/" + name;
        // Setting assetName to "Skull" on the parent supplies the first half of the ID. GetID
        // joins it to the object's name with a tab, so Femur_L becomes "Skull\tFemur_L".
        Run("add AnatomyRoot/Skull AssetName",
            "set AnatomyRoot/Skull AssetName.assetName Skull",
            "new " + path,
            "set " + path + " Transform.localPosition " + F(x) + ",0,0",
            "add " + path + " MeshFilter",
            "add " + path + " MeshRenderer",
            "get " + path + " MeshRenderer.material");
    }

    /// <summary>What the model loader does for each object: list it as shown, then hand it its default data.</summary>
    static InitializeData SetUp(string path, CAData data)
    {
        GameObject go = Find(path);
        // The ID comes from the parent's AssetName, so Loaded must have added that component
        // before this step.
        string id = go.transform.parent.GetComponent<AssetName>().GetID(go);
        // The ID is listed as active before InitializeData is added, which is the order the loader
        // uses.
        SceneObjectController.use.AddObjectToActiveList(id);
        InitializeData init = go.AddComponent<InitializeData>();
        init.SetToData(data, id);
        return init;
    }

    [Fact]
    public void AnObjectSetUpFromItsDataIsShownLabelledTaggedAndSelectable()
    {
        if (Isolated()) return;
        CAScene();
        Loaded("Femur_L", 1f);
        // The mesh's vertices span -0.5 to 0.5 on each axis, so it has bounds around the object.
        Find("AnatomyRoot/Skull/Femur_L").GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, 0.5f) } };

        Run("frames 1");
        // The default label is empty, and the label asserted below is "Femur", built from the name
        // Femur_L. The tags list puts the ID under "Bones" in the tags controller.
        SetUp("AnatomyRoot/Skull/Femur_L", new CAData { defaultLabel = "", tags = new List<string> { "Bones" } });
        Run("frames 40");
        Tool("Orbit");

        GameObject femur = Find("AnatomyRoot/Skull/Femur_L");
        Assert.True(femur.activeSelf);
        Assert.Equal("Anatomy", femur.tag);
        Assert.Equal(LayerMask.NameToLayer("Anatomy"), femur.layer);
        // The registry finds the object under its tab-joined ID.
        Assert.Same(femur, SceneObjectController.use.GetGOByID("Skull\tFemur_L"));
        Assert.Equal("Femur", femur.GetComponent<Label>().label);
        Assert.NotNull(femur.GetComponent<MeshCollider>());
        Assert.NotNull(femur.GetComponent<PositionAndOrientation>());
        Assert.Contains("Bones", TagsController.Instance.GetTagsByID("Skull\tFemur_L"));

        Click(OnScreen("AnatomyRoot/Skull/Femur_L"));
        Assert.Equal(new[] { femur }, CASelection.use.selection);
    }

    [Fact]
    public void AnObjectOfAnOpenedSessionTakesTheSessionsColourAndLabelInsteadOfItsDefaults()
    {
        if (Isolated()) return;
        CAScene();
        Loaded("Femur_L", 1f);
        var session = new AnatomySession();
        // Both entries carry the object's ID. Setting hasInitialSession makes setup take them from
        // the session instead of from the defaults.
        session.currentState.appearances.Add(new AppearanceData("Skull\tFemur_L", Color.red));
        session.currentState.labels.Add(new LabelData("Skull\tFemur_L", "Thigh bone", "Femur"));
        SessionManager.use.initialSession = session;
        SessionManager.use.hasInitialSession = true;
        Run("frames 1");

        SetUp("AnatomyRoot/Skull/Femur_L", new CAData { defaultLabel = "Femur", tags = new List<string> { "Bones" } });
        Run("frames 2");

        GameObject femur = Find("AnatomyRoot/Skull/Femur_L");
        Assert.Equal(Color.red, femur.GetComponent<Appearance>().myData.color);
        Assert.Equal(Color.red, femur.GetComponent<Renderer>().material.color);
        Assert.Equal("Thigh bone", femur.GetComponent<Label>().label);
        // The shown label comes from the session, while the default label is kept as "Femur".
        Assert.Equal("Femur", femur.GetComponent<Label>().defaultLabel);
    }
}
