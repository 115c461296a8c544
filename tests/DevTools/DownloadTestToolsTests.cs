/*
 * Serves small byte arrays as web files and checks two download test tools by the requests they
 * make and what they report. LoadCollection fetches its three bundle URLs when Space is pressed.
 * TestDLManager lists each URL with the status of its request. Every expected request is matched
 * as a "GET path -> status" entry in requests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DownloadTestToolsTests : WebServiceTest
{
    [Fact]
    public void SpaceStartsTheCollectionsBundleDownloads()
    {
        if (Isolated()) return;
        WebFile("media.example/bundles/heart_textures.unity3d", new byte[] { 7 });
        WebFile("media.example/bundles/heart_lod1.unity3d", new byte[] { 8 });
        WebFile("media.example/bundles/heart_lod2.unity3d", new byte[] { 9 });
        Run("new Loader",
            "add Loader LoadCollection",
            "set Loader LoadCollection.textureBundleName http://media.example/bundles/heart_textures.unity3d",
            "set Loader LoadCollection.LOD1Bundle http://media.example/bundles/heart_lod1.unity3d",
            "set Loader LoadCollection.LOD2Bundle http://media.example/bundles/heart_lod2.unity3d",
            "key Space",
            "frames 4");

        // Each of the three bundle fields produces its own request, and each succeeds.
        foreach (string bundle in new[] { "heart_textures", "heart_lod1", "heart_lod2" })
            Assert.Contains("GET /media.example/bundles/" + bundle + ".unity3d -> 200", requests);
        // DownloadManager keeps the finished download, so the LOD1 bytes can be read back by their
        // URL.
        Assert.Equal(new byte[] { 8 }, PelteTo.DownloadManager.use.GetWWW("http://media.example/bundles/heart_lod1.unity3d").bytes);
    }

    [Fact]
    public void TheDownloadTesterRequestsItsBundlesOneByOneAndShowsHowEachWent()
    {
        if (Isolated()) return;
        WebFile("media.example/bundles/brain.unity3d", new byte[] { 1, 2 });
        Run("new Tester",
            "add Tester TestDLManager",
            "set Tester TestDLManager.showFeedback true",
            "set Tester TestDLManager.bundlesToGet http://media.example/bundles/brain.unity3d;http://media.example/bundles/missing.unity3d",
            "frames 2");
        // Two frames in, both listed bundles still read Waiting for Request.
        Assert.Equal(2, GUI.shownTexts.Count(t => t == "Waiting for Request"));

        // missing.unity3d is never served, so after ten seconds its entry shows an error.
        Run("wait 10");

        var shown = GUI.shownTexts.ToList();
        // Each status text is shown right after its URL, so the entry after the URL's index holds
        // it.
        Assert.Equal("Complete!", shown[shown.IndexOf("http://media.example/bundles/brain.unity3d") + 1]);
        Assert.StartsWith("WWW Error: ", shown[shown.IndexOf("http://media.example/bundles/missing.unity3d") + 1]);
    }
}
