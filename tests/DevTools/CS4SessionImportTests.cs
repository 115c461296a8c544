/*
 * Checks that a CyberScience-4 session opens converted into a version 5 session. The first test
 * loads a stored .csSession file and checks the title, the appearances, callouts, notes and
 * labels, the single slide, and the camera pose. It then creates an Aorta object whose
 * InitializeData records its pose in both the session state and the slide. The second test opens a
 * session with only a close camera position, which starts the camera at a desired distance of 40.
 * It then opens a file with a value that cannot be parsed, which logs a failure and leaves the
 * earlier session in place.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using PelteTo;
using UnityEngine;
using Xunit;

public class CS4SessionImportTests : PlayerTest
{
    /// <summary>
    /// CallerFilePath fills in this source file's path when compiled, so the data is found in a
    /// Data folder beside it whatever the working directory.
    /// </summary>
    static string DataFile(string name, [CallerFilePath] string me = null) { return Path.Combine(Path.GetDirectoryName(me), "Data", name); }

    [Fact]
    public void ACyberScience4SessionOpensConvertedToAVersion5Session()
    {
        if (Isolated()) return;
        StartPlayer();
        Run("frames 2");
        string path = DataFile("HeartValves.csSession");

        // what the open-session browser does with the chosen file
        SessionManager.use.ApplySessionString(File.ReadAllText(path), true, false, path);
        Run("frames 5");

        SessionManager session = SessionManager.use;
        Assert.True(session.initialSessionIsCS4);
        Assert.Equal("Heart valves", session.currentSessionTitle);
        AnatomyState state = session.initialSession.currentState;
        // Object IDs are tab-separated paths. Each appearance is compared by its ID and its alpha
        // value.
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

        // the camera goes where the CS4 session looked from, turned to the v5 convention
        Assert.Equal(new Vector3(0, 1, 0), FocusCamera.use.focusPoint);
        Assert.Equal(25f, FocusCamera.use.desiredDistance);

        // as the CS model loads, each object gets its pose for the session and for each slide
        GameObject aorta = new GameObject("Aorta");
        aorta.transform.position = new Vector3(0, 0, 3);
        aorta.AddComponent<MeshFilter>();
        aorta.AddComponent<MeshRenderer>();
        // The session state takes the object's current position, (0, 0, 3), while the slide's pose
        // comes out at (0, 0.5, 3).
        aorta.AddComponent<InitializeData>().SetToData(new CAData { defaultLabel = "Aorta" }, "Heart\tAorta");   // what LoadCSModel does
        Assert.Equal(new Vector3(0, 0, 3), state.positionAndOrientations.Single().position);
        Assert.Equal(new Vector3(0, 0.5f, 3), slide.slideState.positionAndOrientations.Single().position);
    }

    [Fact]
    public void ACloseUpCameraStartsAtTheDefaultDistanceAndADamagedFileOpensNothing()
    {
        if (Isolated()) return;
        StartPlayer();
        // Creates a bare focus camera under FocusRoot for the session's camera to act on.
        Run("new FocusRoot/FocusCamera",
            "add FocusRoot/FocusCamera Camera",
            "add FocusRoot/FocusCamera PelteTo.FocusCamera",
            "frames 2");

        // A minimal session with only a data file name and a camera position 0.1 from the origin.
        SessionManager.use.ApplySessionString("<CSSession><dataFileName>Cell</dataFileName><cameraPosition>0,0,0.1</cameraPosition></CSSession>");
        Run("frames 5");
        Assert.Equal(40f, FocusCamera.use.desiredDistance);
        Assert.True(SessionManager.use.initialSessionIsCS4);

        // "maybe" is not a boolean for isPublic. The expected result is a failure in the log, with
        // the Cell session opened before still current.
        SessionManager.use.ApplySessionString("<CSSession><isPublic>maybe</isPublic></CSSession>");
        Run("frames 5");
        Assert.Contains("Failed to get session", log);
        Assert.Equal("Cell", SessionManager.use.csSession.dataFileName);   // the session opened before stays
    }
}
