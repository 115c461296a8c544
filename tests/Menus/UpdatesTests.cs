/*
 * Each test writes a one-collection manifest before starting the scene, then drives
 * UpdatesController as its buttons would: CheckForUpdates, a wait, then DownloadUpdates, reading
 * currentState and GetCurrentFeedback after each wait. With both files served, the check counts
 * two missing files, the download moves through Downloading to Finished and writes the served text
 * locally, and a second check reports nothing left. With only the data file served, the model
 * download fails and is reported, and once the web is down the check stops at the connection
 * check.
 */
using System.IO;
using PelteTo;
using Xunit;

// J184 model and data updates: the missing local data and model files of the manifest's collections, downloaded. The
// settings panel's Updates section switches itself off as it opens, so the tests call the controller as its buttons would.
public class UpdatesTests : SettingsTest
{
    /// <summary>
    /// The manifest names one data file, Body.1.csData, and one LOD-0 model, body.1.0.csmodel;
    /// these are the two files the first test counts as missing.
    /// </summary>
    void Manifest()
    {
        WriteResource("DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta><CollectionMeta><collectionName>Body</collectionName>"
            + "<dataFileName>Body.1.csData</dataFileName><title>Body</title><modelVersion>1</modelVersion><lodAssetBundles>"
            + "<CollectionLODAsset><lodLevel>0</lodLevel><rootObjectName>Body</rootObjectName><assetBundleFilename>body.1.0.csmodel</assetBundleFilename></CollectionLODAsset>"
            + "</lodAssetBundles></CollectionMeta></ArrayOfCollectionMeta>");
    }

    // where the controller keeps them (CollectionManager joins the folder and the name with a backslash)
    static string LocalData(string name) { return PathManager.use.localDataDirectory + "\\" + name; }
    static string LocalModel(string name) { return PathManager.use.localModelDirectory + "\\" + name; }

    [Fact]
    public void MissingFilesAreCountedDownloadedAndThenUpToDate()
    {
        if (Isolated()) return;
        Manifest();
        // Both files the manifest names are served, so the download has nothing to fail on.
        WebFile("media.example/data/Body.1.csData", "<CollectionDataFile />");
        WebFile("media.example/models/body.1.0.csmodel", "body model, LOD 0");
        StartSignedIn();
        OpenSettings();
        Assert.False(Find(Panel + "/Updates").activeSelf);

        UpdatesController.use.CheckForUpdates();
        Run("wait 1");
        // Neither file exists locally yet, so the check lands in UpdateInfo with a count of 2: the
        // data file plus the one model file.
        Assert.Equal(UpdatesController.UpdateState.UpdateInfo, UpdatesController.use.currentState);
        Assert.Equal("2 files are missing or out of date", UpdatesController.use.GetCurrentFeedback());

        UpdatesController.use.DownloadUpdates();
        // One frame is enough for the state to read Downloading; the three-second wait after it
        // gives the downloads time to finish.
        Run("frames 1");
        Assert.Equal(UpdatesController.UpdateState.Downloading, UpdatesController.use.currentState);
        Run("wait 3");
        Assert.Equal(UpdatesController.UpdateState.Finished, UpdatesController.use.currentState);
        Assert.Equal("All model files are up to date!", UpdatesController.use.GetCurrentFeedback());
        Assert.Equal("<CollectionDataFile />", File.ReadAllText(LocalData("Body.1.csData")));
        Assert.Equal("body model, LOD 0", File.ReadAllText(LocalModel("body.1.0.csmodel")));

        // Run again after both files are local, the check finds nothing to count.
        UpdatesController.use.CheckForUpdates();
        Run("wait 1");
        Assert.Equal("All model files are up to date!", UpdatesController.use.GetCurrentFeedback());
    }

    [Fact]
    public void AFileTheServerLacksIsReportedAndWithoutTheServerNothingIsChecked()
    {
        if (Isolated()) return;
        Manifest();
        // Only the data file is served, so the model request returns 404 and is the one file with
        // an error.
        WebFile("media.example/data/Body.1.csData", "<CollectionDataFile />");
        Started();

        UpdatesController.use.CheckForUpdates();
        Run("wait 1");
        UpdatesController.use.DownloadUpdates();
        Run("wait 3");
        Assert.Equal("Finished, but 1 file had an error. See log for details.", UpdatesController.use.GetCurrentFeedback());
        Assert.Contains("Update Error - Error downloading current data manifest file: 404 Not Found", log);
        // The failed model download leaves no local file behind.
        Assert.False(File.Exists(LocalModel("body.1.0.csmodel")));

        // With the web down, the check ends in InternetCheck and counts no files.
        WebDown();
        UpdatesController.use.CheckForUpdates();
        Run("wait 1");
        Assert.Equal("No internet connection detected", UpdatesController.use.GetCurrentFeedback());
        Assert.Equal(UpdatesController.UpdateState.InternetCheck, UpdatesController.use.currentState);
    }
}
