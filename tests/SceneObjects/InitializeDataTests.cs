using System.Collections.Generic;
using System.IO;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J96 an object set up from its collection's data as a session opened from the open window streams its model in.
public class InitializeDataTests : SessionFileTest
{
    /// <summary>The Player started, with the collection "Skull" as content: its manifest, its data file (Femur_L's
    /// default label and tag) and its bundle, whose art is Femur_L, a mesh at x = 1.</summary>
    void Skull(string defaultLabel)
    {
        WriteResource("DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta><CollectionMeta><collectionName>Skull</collectionName>"
            + "<dataFileName>Skull.1.csData</dataFileName><modelVersion>1</modelVersion><focusPosition>0,0,0</focusPosition><cameraPosition>0,0,4</cameraPosition>"
            + "<lodAssetBundles><CollectionLODAsset><lodLevel>0</lodLevel><rootObjectName>Skull</rootObjectName></CollectionLODAsset></lodAssetBundles>"
            + "</CollectionMeta></ArrayOfCollectionMeta>");
        Scene();
        WebFile("media.example/data/Skull.1.csData", "<CollectionDataFile><objectData><CAData><defaultLabel>" + defaultLabel
            + "</defaultLabel><goName>Femur_L</goName><tags><string>Bones</string></tags></CAData></objectData></CollectionDataFile>");
        WebFile("media.example/models/skull.1.0.csmodel", "skull");
        string mesh = Path.Combine(dataFolder, "femur.obj");
        File.WriteAllText(mesh, "v -0.5 -0.5 -0.5\nv 0.5 0.5 0.5\nv 0.5 -0.5 0.5\nf 1 2 3\n");
        Run("add Art/Skull/Femur_L MeshFilter", "set Art/Skull/Femur_L MeshFilter.sharedMesh @" + mesh, "add Art/Skull/Femur_L MeshRenderer",
            "set Art/Skull/Femur_L Transform.localPosition 1,0,0", "bundle Art/Skull http://media.example/models/skull.1.0.csmodel");
    }

    const string Femur = "AnatomyRoot/Skull(Clone)/Femur_L";

    [Fact]
    public void AnObjectSetUpFromItsDataIsShownLabelledTaggedAndSelectable()
    {
        if (Isolated()) return;
        Skull("");

        Open("skull.cas", CS4Session("Skull"));
        Run("wait 4");
        Tool("Orbit");

        GameObject femur = Find(Femur);
        Assert.True(femur.activeSelf);
        Assert.Equal("Anatomy", femur.tag);
        Assert.Equal(LayerMask.NameToLayer("Anatomy"), femur.layer);
        Assert.Same(femur, SceneObjectController.use.GetGOByID("Skull\tFemur_L"));
        Assert.Equal("Femur", femur.GetComponent<Label>().label);
        Assert.NotNull(femur.GetComponent<MeshCollider>());
        Assert.NotNull(femur.GetComponent<PositionAndOrientation>());
        Assert.Contains("Bones", TagsController.Instance.GetTagsByID("Skull\tFemur_L"));

        Click(OnScreen(Femur));
        Assert.Equal(new[] { femur }, CASelection.use.selection);
        NoExceptions();
    }

    // (Opened from a file, a session whose model streams in shows the object's default colour and label at the end:
    // the session's, set as the object is set up, are reset a few frames later. Here the session is set as the loader
    // finds it.)
    /// <summary>A loaded model's object as the loader finds it: a mesh with its renderer, under the model root.</summary>
    void Loaded(string name, float x)
    {
        string path = "AnatomyRoot/Skull/" + name;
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
        string id = go.transform.parent.GetComponent<AssetName>().GetID(go);
        SceneObjectController.use.AddObjectToActiveList(id);
        InitializeData init = go.AddComponent<InitializeData>();
        init.SetToData(data, id);
        return init;
    }

    [Fact]
    public void AnObjectOfAnOpenedSessionTakesTheSessionsColourAndLabelInsteadOfItsDefaults()
    {
        if (Isolated()) return;
        CAScene();
        Loaded("Femur_L", 1f);
        var session = new AnatomySession();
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
        Assert.Equal("Femur", femur.GetComponent<Label>().defaultLabel);
    }
}
