/*
 * Tests loading a model by its data name, together with the manifests and the download queue
 * behind it. Content writes a data manifest, a model manifest and a heart data file into
 * Resources, and packs two parts into a bundle made from the plain model bytes. Encrypted produces
 * the form of those bytes that is stored under Resources or served from the web. The tests then
 * post LoadCSModelByDataName, download the manifests, read saved copies back, and check that the
 * queue finishes every item, failing ones with an error string.
 */
using System.IO;
using System.Linq;
using System.Text;
using PelteTo;
using UnityEngine;
using Xunit;

// J220 load a CyberScience model (nothing in the program posts "LoadCSModelByDataName": the tests do), J221 data and
// model manifests, J222 download queue (DownloadManager: the CyberScope mobile patch's, in no scene of this program).
public class CyberScienceModelTests : AnatomyTest
{
    /// <summary>
    /// These are the bundle's bytes before encryption; both the bundle file and the encrypted copy
    /// are made from this one array.
    /// </summary>
    static readonly byte[] model = Encoding.UTF8.GetBytes("heart model");

    /// <summary>
    /// Builds one data manifest entry whose model name is the data name plus _model, so heart
    /// points at heart_model; the category defaults to Human Anatomy.
    /// </summary>
    static string Item(string name, int major, int minor, string category = "Human Anatomy")
    {
        return "<CSData_ManifestItem><dataName>" + name + "</dataName><majorVersion>" + major + "</majorVersion><minorVersion>" + minor
            + "</minorVersion><isPublic>true</isPublic><title>" + name + " model</title><catagory>" + category + "</catagory>"
            + "<modelName>" + name + "_model</modelName><tagList>cardio</tagList></CSData_ManifestItem>";
    }

    /// <summary>
    /// Lists heart_model at version 1.0 with the file name heart_model.1.0, the name the model is
    /// looked up and saved under.
    /// </summary>
    const string ModelManifest = "<models><csModel modelName=\"heart_model\"><majorVersion>1</majorVersion><minorVersion>0</minorVersion>"
        + "<filename>heart_model.1.0</filename></csModel></models>";

    /// <summary>The manifests and the heart's data file in Resources (content), which the scene's LoadCSModel reads at the
    /// start, and the art its encrypted bundle holds.</summary>
    void Content()
    {
        WriteResource("csDataManifest.xml", "<ArrayOfCSData_ManifestItem>" + Item("heart", 1, 0) + "</ArrayOfCSData_ManifestItem>");
        WriteResource("csModelManifest.xml", ModelManifest);
        WriteResource("csData/heart.1.0.xml", "<serialized_model_data><csObjects>"
            + "<CSObjectInfo><goName>atrium</goName><defaulLabel>Right atrium</defaulLabel><tags><string>Chambers</string></tags></CSObjectInfo>"
            + "<CSObjectInfo><goName>valve</goName><defaulLabel>Valve</defaulLabel></CSObjectInfo>"
            + "</csObjects></serialized_model_data>");
        // the bundle: its bytes before encryption
        string bundle = Path.Combine(dataFolder, "heart_model.unity3d");
        File.WriteAllBytes(bundle, model);
        Run("add Art/heart_model/atrium MeshRenderer", "add Art/heart_model/valve MeshRenderer", "bundle Art/heart_model file://" + bundle);
    }

    static byte[] Encrypted()
    {
        // Called afresh wherever it is needed; the check against the saved file expects two calls
        // to give equal bytes.
        return CryptKeeper.EncryptBytes(model, "MODEL_PASSWORD_PLACEHOLDER", "heart_model.1.0.csModel", "MODEL_IV_PLACEHOLDER");
    }

    GameObject Part(string name) { return GameObject.Find("AnatomyRoot/heart_model(Clone)/" + name); }

    [Fact]
    public void AModelNamedByItsDataLoadsWithItsLabelsAndTags()
    {
        if (Isolated()) return;
        Content();
        // The encrypted model is placed in Resources, so this load needs no download.
        WriteResource("csModels/heart_model.1.0.bytes", Encrypted());
        Scene();

        NotificationCenter.DefaultCenter().PostNotification(null, "LoadCSModelByDataName", "heart");
        Run("wait 1");

        Assert.True(Part("atrium").activeSelf);
        Assert.True(Part("valve").activeSelf);
        Assert.Equal("Right atrium", Part("atrium").GetComponent<Label>().label);
        // The tag from the data file is stored against an ID made of the bundle root name, a tab
        // and the part name.
        Assert.Equal(new[] { "heart_model\tatrium" }, TagsController.Instance.GetTaggedObjectsIDs("Chambers"));
        Assert.False(CollectionManager.use.isStreaming);
        NoExceptions();
    }

    [Fact]
    public void AModelMissingFromResourcesIsDownloadedKeptLocallyAndAMissingOneFails()
    {
        if (Isolated()) return;
        Content();
        Web();
        // Here the encrypted model is served from the web instead of Resources.
        WebFile("media.example/models/heart_model.1.0.csModel", Encrypted());
        Scene();

        NotificationCenter.DefaultCenter().PostNotification(null, "LoadCSModelByDataName", "heart");
        Run("wait 1");
        Assert.True(Part("valve").activeSelf);
        // The downloaded bytes are saved unchanged in the local model directory, after which no
        // model file counts as missing.
        Assert.Equal(Encrypted(), File.ReadAllBytes(PathManager.use.localModelDirectory + "/heart_model.1.0.csModel"));
        Assert.Empty(global::ModelManifest.GetMissingLocalModelFiles());

        // a data name the manifest doesn't list loads nothing
        NotificationCenter.DefaultCenter().PostNotification(null, "LoadCSModelByDataName", "lung");
        Run("wait 1");
        // An unlisted data name fails at the manifest lookup, before any bundle is asked for.
        Assert.Contains("[Error] Could not get filename from data manifest for lung -- LoadContents/LoadData", log);
        Assert.DoesNotContain("Failed to get asset bundle", log);
    }

    /// <summary>The player config (StreamingAssets/PlayerConfig.txt) of a grade-appropriate install.</summary>
    void GradeAppropriate()
    {
        string json = "{\"GradeAppropriate\": true, \"DisableUpdates\": false, \"zSpaceDefault\": false}";
        Directory.CreateDirectory(Application.streamingAssetsPath);
        File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "PlayerConfig.txt"), json);
        File.WriteAllText(Application.streamingAssetsPath + "\\PlayerConfig.txt", json); // where the config reads it on this OS
    }

    [Fact]
    public void ManifestsKeepTheLatestVersionOfEachSuitableItemAndAreSavedAfterADownload()
    {
        if (Isolated()) return;
        Web();
        WebFile("media.example/manifests/csDataManifest.xml", "<ArrayOfCSData_ManifestItem>"
            + Item("heart", 1, 0) + Item("heart", 2, 1) + Item("heart", 2, 0) + Item("HIV", 1, 0, "Microbiology") + "</ArrayOfCSData_ManifestItem>");
        WebFile("media.example/manifests/csModelManifest.xml", ModelManifest);
        // HIV's category is Microbiology, and with the grade-appropriate config set here its title
        // comes back empty.
        GradeAppropriate();
        Scene();
        // The Downloads object gives the manifest coroutines a component to run on.
        Run("new Downloads", "add Downloads DownloadManager", "frames 1");
        var runner = Find("Downloads").GetComponent<DownloadManager>();

        runner.StartCoroutine(DataManifest.DownloadCurrentFromWeb());
        runner.StartCoroutine(global::ModelManifest.DownloadCurrentFromWeb());
        Run("wait 1");

        Assert.True(DataManifest.ManifestIsReady());
        Assert.Equal("heart.2.1", DataManifest.GetFilename("heart"));
        Assert.Equal(string.Empty, DataManifest.GetTitle("HIV"));
        Assert.Equal("heart_model.1.0", global::ModelManifest.GetFilename("heart_model"));
        Assert.True(File.Exists(PathManager.use.localDataDirectory + "/csDataManifest.xml"));
        Assert.True(File.Exists(PathManager.use.localModelDirectory + "/csModelManifest.xml"));
        // The model file itself is not on disk yet, so it is reported missing under an entry whose
        // filename is heart_model.1.0.
        Assert.Equal(new[] { "heart_model.1.0" }, global::ModelManifest.GetMissingLocalModelFiles().Keys.Select(k => k.filename));

        // the saved copies are read back when the web is not asked
        DataManifest.dataManifest.Clear();
        // The in-memory list is cleared first, so the filename found afterwards must come from the
        // saved file.
        Assert.True(DataManifest.GetManifestFromLocalFile());
        Assert.Equal("heart.2.1", DataManifest.GetFilename("heart"));

        // a failed download keeps the manifest it had and reports the error
        File.Delete(Path.Combine(dataFolder, "web", "media.example", "manifests", "csDataManifest.xml"));
        runner.StartCoroutine(DataManifest.DownloadCurrentFromWeb());
        Run("wait 1");
        // With the served file deleted, the download fails and sets the error flag and message,
        // while the manifest read before stays in place.
        Assert.True(DataManifest.WasErrorThrown());
        Assert.StartsWith("Error downloading data manifest: ", DataManifest.GetErrorMessage());
        Assert.Equal("heart.2.1", DataManifest.GetFilename("heart"));
        NoExceptions();
    }

    [Fact]
    public void TheDownloadQueueFetchesPriorityItemsFirstAndReportsErrors()
    {
        if (Isolated()) return;
        Web();
        WebFile("media.example/data/heart.1.0.csData", "<serialized_model_data><csObjects>"
            + "<CSObjectInfo><goName>atrium</goName><defaulLabel>Right atrium</defaulLabel></CSObjectInfo></csObjects></serialized_model_data>");
        WebFile("media.example/data/a.txt", "a");
        Scene();
        Run("new Downloads", "add Downloads DownloadManager", "frames 1");

        // The two queued items are not priority items, but the data load started next is, so after
        // one frame the first queued item has not begun.
        CSDownloadItem later = DownloadManager.AddToQueue("http://media.example/data/a.txt", "A", false);
        CSDownloadItem missing = DownloadManager.AddToQueue("http://media.example/data/missing.txt", "B", false);
        Find("Downloads").GetComponent<DownloadManager>().StartCoroutine(CSDataManager.LoadDataFromWeb("http://media.example/data/heart.1.0.csData"));
        Run("frames 1");
        Assert.False(later.isDownloading);

        Run("wait 1");
        Assert.True(CSDataManager.dataIsReady);
        Assert.Equal("Right atrium", CSDataManager.currentData.csObjects[0].defaulLabel);
        Assert.True(later.isFinished);
        Assert.Equal("a", later.wwwText);
        Assert.True(missing.isFinished);
        // The missing file still finishes, carrying a non-empty error string.
        Assert.NotEqual(string.Empty, missing.errorString);
        NoExceptions();
    }
}
