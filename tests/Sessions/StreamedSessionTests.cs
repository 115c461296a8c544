using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

// J215 streaming a model, J96 setting its objects up from the collection data, J224 the spinner: a session opened from
// the start names objects of a collection not yet loaded; its bundle streams from the media host into the scene's
// AnatomyRoot (a session keeps its own view: only a new session is framed, J114).
public class StreamedSessionTests : SessionScene
{
    [Fact]
    public void ASessionOpenedStreamsItsModelIntoTheAnatomyRootSetUpAndFramed()
    {
        if (Isolated()) return;
        // content: the manifest naming "Body", its data file and LOD-0 bundle on the media host, the art the bundle holds
        WriteResource("DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta><CollectionMeta>"
            + "<collectionName>Body</collectionName><dataFileName>Body.1.csData</dataFileName><title>Body</title>"
            + "<modelVersion>1</modelVersion><focusPosition>1,2,3</focusPosition><cameraPosition>0,0,4</cameraPosition>"
            + "<lodAssetBundles><CollectionLODAsset><lodLevel>0</lodLevel><rootObjectName>Body</rootObjectName></CollectionLODAsset></lodAssetBundles>"
            + "</CollectionMeta></ArrayOfCollectionMeta>");
        Scene();
        WebFile("media.example/data/Body.1.csData", "<CollectionDataFile><objectData>"
            + "<CAData><defaultLabel>Heart</defaultLabel><goName>heart</goName><tags><string>Organs</string></tags></CAData>"
            + "<CAData><defaultLabel>Lung</defaultLabel><goName>lung</goName></CAData>"
            + "</objectData></CollectionDataFile>");
        WebFile("media.example/models/body.1.0.csmodel", "body model, LOD 0");
        Run("new Art/Body/heart", "add Art/Body/heart MeshRenderer",
            "new Art/Body/lung", "add Art/Body/lung MeshRenderer", "set Art/Body/lung Transform.localPosition 2,0,0",
            "bundle Art/Body http://media.example/models/body.1.0.csmodel");
        File.WriteAllText(Path.Combine(Folder(), "body.cas"), SessionXml("Body", "", "Body\theart", "Body\tlung"));
        PlayerPrefs.SetString("lastOpenedDirectory", Folder());

        Click("UI Root/Toolbar/Open");
        Run("wait 1");
        Click(FileRows()["body.cas"]);
        Run("frames 2");
        Assert.True(CollectionManager.use.isStreaming);
        // the spinner fades in
        Assert.True(Get<UIWidget>("UI Root/DownloadSpinner").alpha > 0f);

        Run("wait 4");
        Assert.False(CollectionManager.use.isStreaming);
        Assert.False(Exists("_AnatomyRoot"));
        GameObject heart = Find("AnatomyRoot/Body(Clone)/heart"), lung = Find("AnatomyRoot/Body(Clone)/lung");
        Assert.True(heart.activeSelf && lung.activeSelf);
        Assert.Equal("Heart", heart.GetComponent<Label>().label);
        Assert.Equal("Anatomy", heart.tag);
        Assert.Same(lung, SceneObjectController.use.GetGOByID("Body\tlung"));
        Assert.Equal(0f, Get<UIWidget>("UI Root/DownloadSpinner").alpha, 1);
        NoExceptions();
    }
}
