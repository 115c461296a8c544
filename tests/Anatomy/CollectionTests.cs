/*
 * Tests of collection streaming. A collection-manifest resource names each collection's data file
 * and LOD bundles, WebFile serves those files at media-host paths, and AssetBundle.Register ties
 * served bytes to prepared art. Loading starts either when the one-page builder asks for objects
 * or when LoadEntireCollection is posted with a collection name. The tests then wait and check the
 * streamed copy under AnatomyRoot, the collection's state in collectionLookup, and that
 * isStreaming has ended. Other cases cover swapping in higher LODs and a collection loaded whole.
 * They also cover failures, the download spinner, the per-frame high-resolution swap and a
 * manifest replaced from the media host.
 */
using System.Text;
using PelteTo;
using UnityEngine;
using Xunit;

// J214 collections, J215 bundle streaming, J216 collection data files.
public class CollectionTests : AnatomyTest
{
    /// <summary>
    /// The same bytes serve twice: as the served LOD-0 model file, and as the key that
    /// AssetBundle.Register ties to the Art/Body hierarchy.
    /// </summary>
    static readonly byte[] lod0 = Encoding.UTF8.GetBytes("body model, LOD 0");

    /// <summary>The collection manifest naming "Body" (content), its data file and LOD-0 bundle on the media host,
    /// and the art the bundle holds: "heart" at the origin and "lung" at x = 2.</summary>
    void Collection()
    {
        WriteResource("DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta><CollectionMeta>"
            + "<collectionName>Body</collectionName><dataFileName>Body.1.csData</dataFileName><title>Body</title>"
            + "<modelVersion>1</modelVersion><focusPosition>1,2,3</focusPosition><cameraPosition>0,0,4</cameraPosition>"
            + "<lodAssetBundles><CollectionLODAsset><lodLevel>0</lodLevel><rootObjectName>Body</rootObjectName></CollectionLODAsset></lodAssetBundles>"
            + "</CollectionMeta></ArrayOfCollectionMeta>");
        // The data file's goName entries attach the labels and tags to the streamed objects of
        // those names.
        WebFile("media.example/data/Body.1.csData", "<CollectionDataFile><objectData>"
            + "<CAData><defaultLabel>Heart</defaultLabel><goName>heart</goName><tags><string>Organs</string></tags></CAData>"
            + "<CAData><defaultLabel>Lung</defaultLabel><goName>lung</goName></CAData>"
            + "</objectData></CollectionDataFile>");
        // Bundle file names are the collection name in lower case, then the model version and LOD
        // level; Body, version 1, LOD 0 gives body.1.0.csmodel.
        WebFile("media.example/models/body.1.0.csmodel", lod0);
        Run("new Art/Body", "new Art/Body/heart", "add Art/Body/heart MeshRenderer",
            "new Art/Body/lung", "add Art/Body/lung MeshRenderer", "set Art/Body/lung Transform.localPosition 2,0,0");
        AssetBundle.Register(lod0, Find("Art/Body"));
    }

    void Start()
    {
        Web();
        Collection();
        // Thorax lists both objects, Circulatory the heart and Respiratory the lung. Picking all
        // three therefore asks for heart and lung.
        WriteResource("Regions/maleThorax.xml", Ids("heart", "lung"));
        WriteResource("Systems/maleCirculatory.xml", Ids("heart"));
        WriteResource("Systems/maleRespiratory.xml", Ids("lung"));
        Scene();
        var start = CollectionManager.use; // made at start-up by the common controllers
        Run("frames 1");
    }

    /// <summary>
    /// Streamed objects are found under the clone of the bundle's root, not under the Art hierarchy
    /// that was registered.
    /// </summary>
    GameObject Streamed(string name) { return GameObject.Find("AnatomyRoot/Body(Clone)/" + name); }

    [Fact]
    public void ObjectsAskedForStreamTheirCollectionInAndTheCameraFramesThem()
    {
        if (Isolated()) return;
        Start();
        OnePagePicker();
        // The three toggles and Go ask for Body objects that are not in the scene yet, so the
        // collection has to stream in.
        Run("send Builder/Thorax OnClick", "send Builder/Circulatory OnClick", "send Builder/Respiratory OnClick", "send Builder/Go OnClick");
        Run("frames 2");
        // Two frames in, streaming has begun but not finished.
        Assert.True(CollectionManager.use.isStreaming);

        Run("wait 4");
        Assert.False(CollectionManager.use.isStreaming);
        Assert.Equal(CollectionManager.CACollection.State.ready, CollectionManager.use.collectionLookup["Body"].state);
        Assert.True(Streamed("heart").activeSelf);
        Assert.True(Streamed("lung").activeSelf);
        Assert.Equal("Heart", Streamed("heart").GetComponent<Label>().label);
        // The streamed lung is what the scene object controller returns for its tab-joined ID.
        Assert.Same(Streamed("lung"), SceneObjectController.use.GetGOByID("Body\tlung"));
        // the camera framed them, which is its reset view now (the new session's first slide then takes it back)
        Near(new Vector3(1f, 0f, 0f), FocusCamera.use.currentResetPosition, 1e-4f);
        // The heart is at the origin and the lung at x = 2, so the framed point is their midpoint,
        // (1,0,0). The expected distance works out to 5.629 × 0.5 + 0.223 = 3.0375, compared to
        // three decimal places.
        Assert.Equal(5.629f * 0.5f + 0.223f, FocusCamera.use.currentResetDistance, 3);
        NoExceptions();
    }

    /// <summary>A manifest of one collection with the given LOD entries, its data file, and served bundles.</summary>
    void Manifest(string name, string lods)
    {
        // Every collection written here has focus (0,0,0), camera (0,0,4) and model version 1;
        // only the name and the LOD entries vary.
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
        // The mesh and the material both take the given name, which later asserts read back to
        // tell which bundle's heart is drawn.
        Run("new " + path + "/heart", "add " + path + "/heart MeshFilter", "add " + path + "/heart MeshRenderer");
        GameObject heart = Find(path + "/heart");
        heart.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = mesh };
        heart.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = mesh };
        return Find(path);
    }

    void StartWith(string name)
    {
        Web();
        // StartWith serves a data file only for the given name. The manifest must be written by
        // the caller, either before this call or through Manifest.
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
        // LOD 1 is listed before LOD 0 here. By the naming rule their bundles are body.1.1 and
        // body.1.0, both named after the collection, not after the root.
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
        // StartsWith lets the swapped mesh and material names carry more after heart_hi.
        Assert.StartsWith("heart_hi", heart.GetComponent<MeshFilter>().sharedMesh.name);
        Assert.StartsWith("heart_hi", heart.GetComponent<MeshRenderer>().sharedMaterial.name);
        // No copy of the LOD-1 root is left in the scene; only its meshes remain, inside the LOD-0
        // copy.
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
        // Register is given two roots here. The heart under the second root's copy gets its label
        // from the data file, and no copy of the first root is made.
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

        // The manifest and data file exist, but no model bundle is served, so streaming fails at
        // the model.
        NotificationCenter.DefaultCenter().PostNotification(null, "LoadEntireCollection", "Body");
        Run("wait 2");

        Assert.Contains("[Error] http://media.example/models/body.1.0.csmodel failed to stream", log);
        // A failed collection is marked failed and isStreaming is cleared, so streaming does not
        // stay on.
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
        // The data file StartWith serves is for a name no manifest entry uses; Old and Gone rely
        // only on the files set up here.
        StartWith("Unused");
        WebFile("media.example/data/Old.1.csData", "<CollectionDataFile><objectData>"
            + "<CSData><defaultLabel>Old heart</defaultLabel><goName>heart</goName></CSData></objectData></CollectionDataFile>");
        byte[] old = Encoding.UTF8.GetBytes("old");
        WebFile("media.example/models/old.1.0.csmodel", old);
        AssetBundle.Register(old, Art("Art/Old", "old"));

        NotificationCenter.DefaultCenter().PostNotification(null, "LoadEntireCollection", "Old");
        Run("wait 2");
        // Gone has a manifest entry but no served data file.
        NotificationCenter.DefaultCenter().PostNotification(null, "LoadEntireCollection", "Gone");
        Run("wait 2");

        Assert.Equal("Old heart", GameObject.Find("AnatomyRoot/Old(Clone)/heart").GetComponent<Label>().label);
        Assert.Contains("[Error] http://media.example/data/Gone.1.csData failed to stream", log);
        // The missing data file stops Gone before its model bundle is requested, so the bundle's
        // name never reaches the log.
        Assert.DoesNotContain("gone.1.0.csmodel", log);
        Assert.Equal(CollectionManager.CACollection.State.failed, CollectionManager.use.collectionLookup["Gone"].state);
        Assert.False(CollectionManager.use.isStreaming);
        NoExceptions();
    }

    [Fact]
    public void TheSpinnerTurnsWhileACollectionStreamsAndFadesAfter()
    {
        if (Isolated()) return;
        Manifest("Body", Lod(0, "Body"));
        byte[] low = Encoding.UTF8.GetBytes("low");
        StartWith("Body");
        WebFile("media.example/models/body.1.0.csmodel", low);
        AssetBundle.Register(low, Art("Art/Body", "heart_low"));
        // ShowDownloadSpinner sits on the widget whose alpha is read; the SpinnerRotate on the
        // child is the part that gets enabled.
        Run("new Spinner", "add Spinner UIWidget", "new Spinner/Wheel", "add Spinner/Wheel SpinnerRotate", "add Spinner ShowDownloadSpinner",
            "frames 1");
        // Before any streaming the spinner is invisible and not turning.
        Assert.Equal(0f, Get<UIWidget>("Spinner").alpha);
        Assert.False(Get<SpinnerRotate>("Spinner/Wheel").enabled);

        NotificationCenter.DefaultCenter().PostNotification(null, "LoadEntireCollection", "Body");
        Run("frames 3");
        // Three frames after the load request the wheel turns and the spinner has begun to show.
        Assert.True(Get<SpinnerRotate>("Spinner/Wheel").enabled);
        Assert.True(Get<UIWidget>("Spinner").alpha > 0f);

        Run("wait 3");
        Assert.NotNull(Streamed("heart"));
        // Once the collection has streamed in, the wheel stops and alpha is back to 0.
        Assert.False(Get<SpinnerRotate>("Spinner/Wheel").enabled);
        Assert.Equal(0f, Get<UIWidget>("Spinner").alpha);
        NoExceptions();
    }

    [Fact]
    public void HighResolutionMeshesSwapInOnePerFrameAndTheLodCopyGoes()
    {
        if (Isolated()) return;
        Scene();
        // Model and Lod each get a heart with a different mesh name. Lod also gets a spleen with
        // no match under Model and no mesh, so the swap has to pass over it.
        GameObject model = Art("Model", "heart_low");
        Art("Lod", "heart_hi");
        Run("new Lod/spleen", "new Model/lung", "add Model/lung MeshFilter", "add Model/lung MeshRenderer");
        Find("Model/lung").GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "lung_low" };
        Run("new Lod/lung", "add Lod/lung MeshFilter", "add Lod/lung MeshRenderer");
        Find("Lod/lung").GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "lung_hi" };

        Run("add Model ApplyHighRes", "set Model ApplyHighRes.lodReference #Lod:Transform", "frames 1");
        // After one frame only the heart has its high mesh; the lung still shows lung_low.
        Assert.StartsWith("heart_hi", Find("Model/heart").GetComponent<MeshFilter>().sharedMesh.name);
        Assert.Equal("lung_low", Find("Model/lung").GetComponent<MeshFilter>().sharedMesh.name);

        Run("frames 4");
        // Four more frames bring the lung's high mesh in. ApplyHighRes then destroys the Lod
        // hierarchy and removes itself from Model.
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

        // With nothing served at the manifest path, the download logs an error and
        // collectionLookup still holds Body alone.
        manager.StartCoroutine(manager.DownloadCurrentFromWeb());
        Run("wait 1");
        Assert.Contains("[Error] Error downloading current data manifest file: ", log);
        Assert.Equal(new[] { "Body" }, manager.collectionLookup.Keys);

        // The newer manifest names only Skull. After the second download it replaces Body in
        // collectionLookup, rather than adding to it.
        WebFile("media.example/manifests/DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta><CollectionMeta>"
            + "<collectionName>Skull</collectionName><dataFileName>Skull.1.csData</dataFileName><focusPosition>0,0,0</focusPosition>"
            + "<cameraPosition>0,0,4</cameraPosition></CollectionMeta></ArrayOfCollectionMeta>");
        manager.StartCoroutine(manager.DownloadCurrentFromWeb());
        Run("wait 1");
        Assert.Equal(new[] { "Skull" }, manager.collectionLookup.Keys);
        NoExceptions();
    }
}
