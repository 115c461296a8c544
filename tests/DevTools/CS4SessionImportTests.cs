using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using PelteTo;
using UnityEngine;
using Xunit;

// A CyberScience-4 session opened from the open window (the format is told by its content) is converted to a version-5
// session and loads its collection.
public class CS4SessionImportTests : SessionFileTest
{
    static string DataFile(string name, [CallerFilePath] string me = null) { return Path.Combine(Path.GetDirectoryName(me), "Data", name); }

    [Fact]
    public void ACyberScience4SessionOpensConvertedToAVersion5Session()
    {
        if (Isolated()) return;
        // content: the collection "Heart" the session names, its data file and bundle on the media host, the art
        WriteResource("DefaultCollectionManifest_CA.xml", "<ArrayOfCollectionMeta><CollectionMeta><collectionName>Heart</collectionName>"
            + "<dataFileName>Heart.1.csData</dataFileName><modelVersion>1</modelVersion><focusPosition>0,1,0</focusPosition><cameraPosition>0,0,4</cameraPosition>"
            + "<lodAssetBundles><CollectionLODAsset><lodLevel>0</lodLevel><rootObjectName>Heart</rootObjectName></CollectionLODAsset></lodAssetBundles>"
            + "</CollectionMeta></ArrayOfCollectionMeta>");
        Scene();
        WebFile("media.example/data/Heart.1.csData", "<CollectionDataFile><objectData><CAData><defaultLabel>Aorta</defaultLabel><goName>Aorta</goName></CAData></objectData></CollectionDataFile>");
        WebFile("media.example/models/heart.1.0.csmodel", "heart");
        Run("add Art/Heart/Aorta MeshRenderer", "set Art/Heart/Aorta Transform.position 0,0,3", "bundle Art/Heart http://media.example/models/heart.1.0.csmodel");

        Open("HeartValves.cas", File.ReadAllText(DataFile("HeartValves.csSession")));
        Run("frames 5");

        SessionManager session = SessionManager.use;
        Assert.True(session.initialSessionIsCS4);
        Assert.Equal("Heart valves", session.currentSessionTitle);
        AnatomyState state = session.initialSession.currentState;
        Assert.Equal(new[] { "Heart\tAorta 0.5", "Heart\tValve 0" }, state.appearances.Select(a => a.objectID + " " + a.color.a));
        Assert.Equal("Heart\tAorta", state.callouts.Single().parentObjectID);
        Assert.Equal("Aorta", state.callouts.Single().text);
        Assert.Equal(new Vector3(0, 0.25f, 0), state.callouts.Single().rootPosition);
        Assert.Equal("Check the mitral valve", state.notes.Single().text);
        Assert.Equal(24, state.notes.Single().fontSize);
        Assert.Equal("Mitral valve", state.labels.Single(l => l.objectID == "Heart\tValve").label);

        PresenterSlideData_v1 slide = session.initialSession.slides.Single();
        Assert.Equal(2f, slide.speed);
        Assert.Equal(20f, slide.slideState.focusCamData.distance);
        Assert.Equal("Heart\tAorta 0.25", slide.slideState.appearances.Select(a => a.objectID + " " + a.color.a).Single());
        Assert.Equal("Aortic arch", slide.slideState.callouts.Single().text);

        // as the collection streams in, each object gets its pose for the session and for each slide
        Run("wait 3");
        Assert.True(Find("AnatomyRoot/Heart(Clone)/Aorta").activeSelf);
        // then the camera goes where the first slide looked from, turned to the v5 convention
        Near(new Vector3(0, 2, 0), FocusCamera.use.focusPoint);
        Assert.Equal(20f, FocusCamera.use.desiredDistance);
        Assert.Equal(new Vector3(0, 0, 3), state.positionAndOrientations.Single().position);
        Assert.Equal(new Vector3(0, 0.5f, 3), slide.slideState.positionAndOrientations.Single().position);
    }

    [Fact]
    public void ACloseUpCameraStartsAtTheDefaultDistanceAndADamagedFileOpensNothing()
    {
        if (Isolated()) return;
        Scene();

        Open("cell.cas", "<CSSession><dataFileName>Cell</dataFileName><cameraPosition>0,0,0.1</cameraPosition></CSSession>");
        Run("frames 5");
        Assert.Equal(40f, FocusCamera.use.desiredDistance);
        Assert.True(SessionManager.use.initialSessionIsCS4);

        Open("damaged.cas", "<CSSession><isPublic>maybe</isPublic></CSSession>");
        Run("frames 5");
        Assert.Contains("Failed to get session", log);
        Assert.Equal("Cell", SessionManager.use.csSession.dataFileName);   // the session opened before stays
    }
}
