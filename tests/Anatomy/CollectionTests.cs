using System.Text;
using PelteTo;
using UnityEngine;
using Xunit;

// J214 collections, J215 bundle streaming, J216 collection data files, J218 high-resolution meshes.
public class CollectionTests : AnatomyTest
{
    GameObject Streamed(string name) { return GameObject.Find("AnatomyRoot/Body(Clone)/" + name); }

    /// <summary>A manifest of one collection with the given LOD entries, its data file, and served bundles.</summary>
    void Manifest(string name, string lods)
    {
        WriteResource("DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta><CollectionMeta>"
            + "<collectionName>" + name + "</collectionName><dataFileName>" + name + ".1.csData</dataFileName><modelVersion>1</modelVersion>"
            + "<focusPosition>0,0,0</focusPosition><cameraPosition>0,0,4</cameraPosition>"
            + "<lodAssetBundles>" + lods + "</lodAssetBundles></CollectionMeta></ArrayOfCollectionMeta>");
    }

    static string Lod(int level, string root)
    {
        return "<CollectionLODAsset><lodLevel>" + level + "</lodLevel><rootObjectName>" + root + "</rootObjectName></CollectionLODAsset>";
    }

    /// <summary>A model root with one child "heart" drawn by a mesh and a material of that name.</summary>
    GameObject Art(string path, string mesh)
    {
        Run("new " + path + "/heart", "add " + path + "/heart MeshFilter", "add " + path + "/heart MeshRenderer");
        GameObject heart = Find(path + "/heart");
        heart.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = mesh };
        heart.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = mesh };
        return Find(path);
    }

    void StartWith(string name)
    {
        Web();
        WebFile("media.example/data/" + name + ".1.csData", "<CollectionDataFile><objectData>"
            + "<CAData><defaultLabel>Heart</defaultLabel><goName>heart</goName></CAData></objectData></CollectionDataFile>");
        Scene();
        var start = CollectionManager.use;
        Run("frames 1");
    }

    [Fact]
    public void HigherLodsStreamAfterTheFirstAndSwapTheirMeshesIn()
    {
        if (Isolated()) return;
        Manifest("Body", Lod(1, "Body_hi") + Lod(0, "Body"));
        byte[] low = Encoding.UTF8.GetBytes("low"), high = Encoding.UTF8.GetBytes("high");
        StartWith("Body");
        WebFile("media.example/models/body.1.0.csmodel", low);
        WebFile("media.example/models/body.1.1.csmodel", high);
        AssetBundle.Register(low, Art("Art/Body", "heart_low"));
        AssetBundle.Register(high, Art("Art/Body_hi", "heart_hi"));

        NotificationCenter.DefaultCenter().PostNotification(null, "LoadEntireCollection", "Body");
        Run("wait 3");

        GameObject heart = Streamed("heart");
        Assert.True(heart.activeSelf);
        Assert.StartsWith("heart_hi", heart.GetComponent<MeshFilter>().sharedMesh.name);
        Assert.StartsWith("heart_hi", heart.GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Null(GameObject.Find("AnatomyRoot/Body_hi(Clone)"));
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
        byte[] bytes = Encoding.UTF8.GetBytes("alternator");
        StartWith("alternator");
        WebFile("media.example/models/alternator.1.0.csmodel", bytes);
        AssetBundle.Register(bytes, Art("Art/alternator", "first"), Art("Art/alternator_assembled", "second"));

        NotificationCenter.DefaultCenter().PostNotification(null, "LoadEntireCollection", "alternator");
        Run("wait 2");

        GameObject heart = GameObject.Find("AnatomyRoot/alternator_assembled(Clone)/heart");
        Assert.NotNull(heart);
        Assert.Equal("Heart", heart.GetComponent<Label>().label);
        Assert.Null(GameObject.Find("AnatomyRoot/alternator(Clone)"));
        NoExceptions();
    }

    [Fact]
    public void AMissingBundleFailsTheCollectionAndEndsTheStreaming()
    {
        if (Isolated()) return;
        Manifest("Body", Lod(0, "Body"));
        StartWith("Body");

        NotificationCenter.DefaultCenter().PostNotification(null, "LoadEntireCollection", "Body");
        Run("wait 2");

        Assert.Contains("[Error] http://media.example/models/body.1.0.csmodel failed to stream", log);
        Assert.Equal(CollectionManager.CACollection.State.failed, CollectionManager.use.collectionLookup["Body"].state);
        Assert.False(CollectionManager.use.isStreaming);
        NoExceptions();
    }

    [Fact]
    public void AnOlderDataFileIsStillReadAndAMissingOneFailsBeforeAnyModelIsFetched()
    {
        if (Isolated()) return;
        WriteResource("DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta>"
            + "<CollectionMeta><collectionName>Old</collectionName><dataFileName>Old.1.csData</dataFileName><modelVersion>1</modelVersion>"
            + "<focusPosition>0,0,0</focusPosition><cameraPosition>0,0,4</cameraPosition><lodAssetBundles>" + Lod(0, "Old") + "</lodAssetBundles></CollectionMeta>"
            + "<CollectionMeta><collectionName>Gone</collectionName><dataFileName>Gone.1.csData</dataFileName><modelVersion>1</modelVersion>"
            + "<focusPosition>0,0,0</focusPosition><cameraPosition>0,0,4</cameraPosition><lodAssetBundles>" + Lod(0, "Gone") + "</lodAssetBundles></CollectionMeta>"
            + "</ArrayOfCollectionMeta>");
        StartWith("Unused");
        WebFile("media.example/data/Old.1.csData", "<CollectionDataFile><objectData>"
            + "<CSData><defaultLabel>Old heart</defaultLabel><goName>heart</goName></CSData></objectData></CollectionDataFile>");
        byte[] old = Encoding.UTF8.GetBytes("old");
        WebFile("media.example/models/old.1.0.csmodel", old);
        AssetBundle.Register(old, Art("Art/Old", "old"));

        NotificationCenter.DefaultCenter().PostNotification(null, "LoadEntireCollection", "Old");
        Run("wait 2");
        NotificationCenter.DefaultCenter().PostNotification(null, "LoadEntireCollection", "Gone");
        Run("wait 2");

        Assert.Equal("Old heart", GameObject.Find("AnatomyRoot/Old(Clone)/heart").GetComponent<Label>().label);
        Assert.Contains("[Error] http://media.example/data/Gone.1.csData failed to stream", log);
        Assert.DoesNotContain("gone.1.0.csmodel", log);
        Assert.Equal(CollectionManager.CACollection.State.failed, CollectionManager.use.collectionLookup["Gone"].state);
        Assert.False(CollectionManager.use.isStreaming);
        NoExceptions();
    }

    [Fact]
    public void HighResolutionMeshesSwapInOnePerFrameAndTheLodCopyGoes()
    {
        if (Isolated()) return;
        Scene();
        GameObject model = Art("Model", "heart_low");
        Art("Lod", "heart_hi");
        Run("new Lod/spleen", "new Model/lung", "add Model/lung MeshFilter", "add Model/lung MeshRenderer");
        Find("Model/lung").GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "lung_low" };
        Run("new Lod/lung", "add Lod/lung MeshFilter", "add Lod/lung MeshRenderer");
        Find("Lod/lung").GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "lung_hi" };

        Run("add Model ApplyHighRes", "set Model ApplyHighRes.lodReference #Lod:Transform", "frames 1");
        Assert.StartsWith("heart_hi", Find("Model/heart").GetComponent<MeshFilter>().sharedMesh.name);
        Assert.Equal("lung_low", Find("Model/lung").GetComponent<MeshFilter>().sharedMesh.name);

        Run("frames 4");
        Assert.StartsWith("lung_hi", Find("Model/lung").GetComponent<MeshFilter>().sharedMesh.name);
        Assert.Null(GameObject.Find("Lod"));
        Assert.Null(model.GetComponent<ApplyHighRes>());
        NoExceptions();
    }

    [Fact]
    public void ANewerManifestFromTheMediaHostReplacesTheCollectionsAndAFailedOneKeepsThem()
    {
        if (Isolated()) return;
        Manifest("Body", Lod(0, "Body"));
        StartWith("Body");
        var manager = CollectionManager.use;

        manager.StartCoroutine(manager.DownloadCurrentFromWeb());
        Run("wait 1");
        Assert.Contains("[Error] Error downloading current data manifest file: ", log);
        Assert.Equal(new[] { "Body" }, manager.collectionLookup.Keys);

        WebFile("media.example/manifests/DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta><CollectionMeta>"
            + "<collectionName>Skull</collectionName><dataFileName>Skull.1.csData</dataFileName><focusPosition>0,0,0</focusPosition>"
            + "<cameraPosition>0,0,4</cameraPosition></CollectionMeta></ArrayOfCollectionMeta>");
        manager.StartCoroutine(manager.DownloadCurrentFromWeb());
        Run("wait 1");
        Assert.Equal(new[] { "Skull" }, manager.collectionLookup.Keys);
        NoExceptions();
    }
}
