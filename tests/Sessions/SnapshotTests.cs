/*
 * Checks what AnatomySession.Current() captures from a scene built by MakeLesson or by a signed-in
 * user: the active objects, poses, colours, notes, callouts, landmarks, camera, session fields and
 * slides, and who created it. It also checks that an object taken out of the scene is left out of
 * activeObjects.
 */
using System.Collections.Generic;
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

// J50 Session snapshot: AnatomySession.Current() and AnatomyState.Current().
public class SnapshotTests : SessionScene
{
    [Fact]
    public void TheSnapshotHoldsWhatTheUserMade()
    {
        if (Isolated()) return;
        FullScene();
        MakeLesson();
        // Sets the zoom distance read back as focusCamData.distance.
        FocusCamera.use.SetDistance(12f, false);   // what the zoom slider does

        AnatomySession session = AnatomySession.Current();

        AnatomyState state = session.currentState;
        Assert.Equal(new[] { Bone1, Bone2 }, state.activeObjects.OrderBy(id => id));
        // Only Bone1 was moved, so it has the only pose entry.
        PositionAndOrientationData pose = Assert.Single(state.positionAndOrientations);
        Assert.Equal(Bone1, pose.objectID);
        Near(new Vector3(-1f, 2f, 0.5f), pose.position);
        // Each appearance becomes "id colour", and the strings are sorted so their order in the
        // list does not matter.
        Assert.Equal(new[] { Bone1 + " " + Color.blue, Bone2 + " " + Color.red }, state.appearances.Select(a => a.objectID + " " + a.color).OrderBy(s => s));
        Assert.Equal("Look at the jaw", Assert.Single(state.notes).text);
        CalloutData callout = Assert.Single(state.callouts);
        Assert.Equal(Bone2 + " Nasal bone", callout.parentObjectID + " " + callout.text);
        Assert.Equal("Nasion", Assert.Single(state.landmarks).label);
        // The landmarks are also gathered at session level in allLandmarks.
        Assert.Equal("Nasion", Assert.Single(session.allLandmarks).label);
        // The distance is compared to three decimal places.
        Assert.Equal(12f, state.focusCamData.distance, 3);
        Assert.Equal(Vector3.one, state.anatomyRootData.rootScale);

        Assert.Equal("Skull lesson", session.sessionName);
        Assert.Equal("Bones of the skull", session.sessionDisc);
        Assert.Equal(5, session.dataVersion);
        Assert.Equal(Version.use.version.GetVersionString(), session.createdWithVersion.GetVersionString());
        Assert.Equal(string.Empty, session.createdWithVersion.latestVersionUrl);
        Assert.Equal(2, session.slides.Count);
        // The slide with index 1 is the one ClickOnMakeNewSlide added; it is the focused slide
        // when the snapshot is taken.
        PresenterSlideData_v1 made = session.slides.Single(d => d.index == 1);
        Assert.Equal(made.guid, session.lastFocusedSlide);
        Assert.Equal(Bone1, Assert.Single(made.slideState.positionAndOrientations).objectID);
        // Without a sign-in, the creator is empty.
        Assert.Equal(string.Empty, session.sessionCreator);
        Assert.True(session.isPublic);
    }

    [Fact]
    public void ASignedInAuthorIsTheCreatorAndObjectsTakenOutAreLeftOut()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        FullScene();
        SignIn("ann@school.example", "secret123");
        Post("SetPositionAndOrientation", new PositionAndOrientationData(Bone2, new Vector3(1f, 3f, 0f), Quaternion.identity));
        Post("MakeCallout", new CalloutData { parentObjectID = Bone2, text = "Gone", rootPosition = new Vector3(1, 0, -0.5f), rootRotation = Quaternion.identity, labelPosition = new Vector3(2, 1, -2f), labelRotation = Quaternion.identity });
        Run("wait 1");
        Post("ClickOnMakeNewSlide", 1);

        // the inspector's delete takes Bone2 out of the scene
        SceneObjectController.use.RemoveGOsFromScene(new List<GameObject> { Anatomy(Bone2) });
        Run("wait 1");
        AnatomySession session = AnatomySession.Current();

        Assert.Equal("ann@school.example", session.sessionCreator);
        // After RemoveGOsFromScene, only Bone1 is left in activeObjects.
        Assert.Equal(new[] { Bone1 }, session.currentState.activeObjects);
    }
}
