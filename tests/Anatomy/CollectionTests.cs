/*
 * Exercises collection loading through sessions opened from the open window. Each test writes a
 * manifest, serves bundles and data files from a local web folder, then opens a session naming a
 * collection and waits for streaming to end. Streamed finds objects under a streamed root, and Art
 * builds a one-triangle mesh bundle served under models/, so a test can tell whose mesh ended up
 * on the heart. The checks cover upgrading to a higher level of detail, picking the asset a load
 * method names, failure on a missing bundle or data file, and replacing the manifest from the web.
 */
using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J214 collections, J215 bundle streaming, J216 collection data files, J218 high-resolution meshes: a CyberScience-4
// session opened from the open window loads its collection whole, streaming it into the scene's anatomy root.
public class CollectionTests : SessionFileTest
{
    /// <summary>
    /// Streamed collections are instantiated, so their root carries the (Clone) suffix.
    /// </summary>
    GameObject Streamed(string name) { return GameObject.Find("AnatomyRoot/Body(Clone)/" + name); }

    /// <summary>The art of the bundle the media host serves at models/FILE: a model root with one child "heart" drawn by
    /// a mesh and a material of that name.</summary>
    void Art(string root, string mesh, string file)
    {
        // The .obj holds a single triangle, and its file name gives the mesh name that the
        // assertions match by prefix.
        string obj = Path.Combine(dataFolder, mesh + ".obj"), path = "Art/" + root + "/heart";
        File.WriteAllText(obj, "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
        WebFile("media.example/models/" + file, root + " " + mesh);
        // These commands give root/heart the mesh and a material named after it, then pack the
        // root into a bundle at the given URL.
        Run("add " + path + " MeshFilter", "set " + path + " MeshFilter.sharedMesh @" + obj,
            "add " + path + " MeshRenderer", "set " + path + " MeshRenderer.sharedMaterial " + mesh,
            "bundle Art/" + root + " http://media.example/models/" + file);
    }

    [Fact]
    public void HigherLodsStreamAfterTheFirstAndSwapTheirMeshesIn()
    {
        if (Isolated()) return;
        // Two levels of detail are listed, level 1 before level 0.
        Manifest("Body", Lod(1, "Body_hi") + Lod(0, "Body"));
        StartWith("Body");
        Art("Body", "heart_low", "body.1.0.csmodel");
        Art("Body_hi", "heart_hi", "body.1.1.csmodel");

        Open("body.cas", CS4Session("Body"));
        Run("wait 3");

        GameObject heart = Streamed("heart");
        Assert.True(heart.activeSelf);
        // The heart keeps the base level's object but now draws with the high level's mesh and
        // material.
        Assert.StartsWith("heart_hi", heart.GetComponent<MeshFilter>().sharedMesh.name);
        Assert.StartsWith("heart_hi", heart.GetComponent<MeshRenderer>().sharedMaterial.name);
        // No Body_hi root is left behind, and the heart's parent no longer has an ApplyHighRes
        // component.
        Assert.Null(GameObject.Find("AnatomyRoot/Body_hi(Clone)"));
        Assert.Null(heart.transform.parent.GetComponent<ApplyHighRes>());
        // Once both levels are in, the collection reads ready and streaming is over.
        Assert.Equal(CollectionManager.CACollection.State.ready, CollectionManager.use.collectionLookup["Body"].state);
        Assert.False(CollectionManager.use.isStreaming);
        NoExceptions();
    }

    [Fact]
    public void ACollectionLoadedWholeTakesTheAssetItsLoadMethodNames()
    {
        if (Isolated()) return;
        // "alternator" loads synchronously, the second GameObject of its bundle
        Manifest("alternator", Lod(0, "alternator"));
        StartWith("alternator");
        Art("alternator", "first", "alternator.1.0.csmodel");
        // A second root, alternator_assembled, is packed under the same URL as the art built
        // above.
        Run("add Art/alternator_assembled/heart MeshRenderer", "bundle Art/alternator_assembled http://media.example/models/alternator.1.0.csmodel");

        Open("alternator.cas", CS4Session("alternator"));
        Run("wait 2");

        GameObject heart = GameObject.Find("AnatomyRoot/alternator_assembled(Clone)/heart");
        Assert.NotNull(heart);
        Assert.Equal("Heart", heart.GetComponent<Label>().label);
        // No plain alternator root is created, only the assembled one.
        Assert.Null(GameObject.Find("AnatomyRoot/alternator(Clone)"));
        NoExceptions();
    }

    [Fact]
    public void AMissingBundleFailsTheCollectionAndEndsTheStreaming()
    {
        if (Isolated()) return;
        // No art is built for Body, so nothing is served at its bundle URL.
        Manifest("Body", Lod(0, "Body"), "Old");
        StartWith("Body", "Old");

        Open("body.cas", CS4Session("Body"));
        Run("wait 2");

        // The failure is logged with the bundle URL, the collection is marked failed and streaming
        // is ended, which is what lets the next Open go ahead.
        Assert.Contains("[Error] http://media.example/models/body.1.0.csmodel failed to stream", log);
        Assert.Equal(CollectionManager.CACollection.State.failed, CollectionManager.use.collectionLookup["Body"].state);
        Assert.False(CollectionManager.use.isStreaming);

        // the failed one gives the stream up: the next collection still loads
        Art("Old", "old", "old.1.0.csmodel");
        Open("old.cas", CS4Session("Old"));
        Run("wait 2");
        Assert.NotNull(GameObject.Find("AnatomyRoot/Old(Clone)/heart"));
        NoExceptions();
    }

    [Fact]
    public void AnOlderDataFileIsStillReadAndAMissingOneFailsBeforeAnyModelIsFetched()
    {
        if (Isolated()) return;
        // The manifest is written directly so its entries name their data files as Name.1.csData;
        // only Old's data file is served.
        WriteResource("DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta>"
            + "<CollectionMeta><collectionName>Old</collectionName><dataFileName>Old.1.csData</dataFileName><modelVersion>1</modelVersion>"
            + "<focusPosition>0,0,0</focusPosition><cameraPosition>0,0,4</cameraPosition><lodAssetBundles>" + Lod(0, "Old") + "</lodAssetBundles></CollectionMeta>"
            + "<CollectionMeta><collectionName>Gone</collectionName><dataFileName>Gone.1.csData</dataFileName><modelVersion>1</modelVersion>"
            + "<focusPosition>0,0,0</focusPosition><cameraPosition>0,0,4</cameraPosition><lodAssetBundles>" + Lod(0, "Gone") + "</lodAssetBundles></CollectionMeta>"
            + "</ArrayOfCollectionMeta>");
        Scene();
        WebFile("media.example/data/Old.1.csData", "<CollectionDataFile><objectData>"
            + "<CSData><defaultLabel>Old heart</defaultLabel><goName>heart</goName></CSData></objectData></CollectionDataFile>");
        Art("Old", "old", "old.1.0.csmodel");

        Open("old.cas", CS4Session("Old"));
        Run("wait 2");
        Assert.Equal("Old heart", GameObject.Find("AnatomyRoot/Old(Clone)/heart").GetComponent<Label>().label);
        Open("gone.cas", CS4Session("Gone"));
        Run("wait 2");

        Assert.Contains("[Error] http://media.example/data/Gone.1.csData failed to stream", log);
        // The model bundle's name never appears in the log, so no fetch of it was tried after the
        // data file failed.
        Assert.DoesNotContain("gone.1.0.csmodel", log);
        Assert.Equal(CollectionManager.CACollection.State.failed, CollectionManager.use.collectionLookup["Gone"].state);
        Assert.False(CollectionManager.use.isStreaming);
        NoExceptions();
    }

    [Fact]
    public void ANewerManifestFromTheMediaHostReplacesTheCollectionsAndAFailedOneKeepsThem()
    {
        if (Isolated()) return;
        Manifest("Body", Lod(0, "Body"));
        StartWith("Body");
        var manager = CollectionManager.use;

        // Nothing is served at the manifest URL yet, so the download logs an error and the lookup
        // keeps Body.
        manager.StartCoroutine(manager.DownloadCurrentFromWeb());
        Run("wait 1");
        Assert.Contains("[Error] Error downloading current data manifest file: ", log);
        Assert.Equal(new[] { "Body" }, manager.collectionLookup.Keys);

        WebFile("media.example/manifests/DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta><CollectionMeta>"
            + "<collectionName>Skull</collectionName><dataFileName>Skull.1.csData</dataFileName><focusPosition>0,0,0</focusPosition>"
            + "<cameraPosition>0,0,4</cameraPosition></CollectionMeta></ArrayOfCollectionMeta>");
        manager.StartCoroutine(manager.DownloadCurrentFromWeb());
        Run("wait 1");
        // Once a manifest is served, the lookup holds only Skull: the downloaded list replaces the
        // collections rather than adding to them.
        Assert.Equal(new[] { "Skull" }, manager.collectionLookup.Keys);
        NoExceptions();
    }
}
