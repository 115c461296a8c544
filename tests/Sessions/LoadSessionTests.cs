/*
 * Feeds session XML to SessionManager.use.ApplySessionString and checks what the scene shows
 * afterwards. The checks cover which anatomy objects are active, their poses and colours, the
 * notes, the focus camera and the manager's saved flags. Lesson is the state body that SessionXml
 * wraps with a title and an active object. The second test writes a frame-number lookup before the
 * scene loads, so an old, frame-numbered session can be mapped to object IDs. The last test checks
 * that broken or foreign XML is logged and leaves the open session unchanged.
 */
using System.Linq;
using PelteTo;
using UnityEngine;
using Xunit;

// J51 Load a session: SessionManager.use.ApplySessionString(xml, saved, webSaved, path).
public class LoadSessionTests : SessionScene
{
    /// <summary>
    /// Object IDs are the parent and child names joined by a tab. Vectors and quaternions are comma
    /// lists, so the first test expects position 1,3,0 and colour 0,1,0,1 (green).
    /// </summary>
    const string Lesson =
        "<positionAndOrientations><PositionAndOrientationData><objectID>Skull\tBone2</objectID><position>1,3,0</position><rotation>0,0,0,1</rotation></PositionAndOrientationData></positionAndOrientations>"
        + "<appearances><AppearanceData><objectID>Skull\tBone2</objectID><color>0,1,0,1</color></AppearanceData></appearances>"
        + "<notes><NoteData><guid>8364400c-76c7-4d34-86b8-06b513efbda1</guid><text>Read me</text><viewportPosition><x>0.5</x><y>0.5</y></viewportPosition><fontSize>20</fontSize></NoteData></notes>"
        + "<focusCamData><version>1</version><distance>7</distance><focusPoint>0,1,0</focusPoint><focusRotation>0,0,0,1</focusRotation></focusCamData>";

    [Fact]
    public void ASessionStringShowsItsObjectsPosesColoursNotesAndCamera()
    {
        if (Isolated()) return;
        FullScene();

        // The extra arguments mark the session as saved but not web-saved and give its path, as
        // the flag checks below confirm.
        SessionManager.use.ApplySessionString(SessionXml("Heart", Lesson, Bone2), true, false, "/lessons/heart.cas");
        Run("wait 2");

        Assert.False(Anatomy(Bone1).activeSelf);
        Assert.True(Anatomy(Bone2).activeSelf);
        Near(new Vector3(1f, 3f, 0f), Anatomy(Bone2).transform.localPosition);
        NearColor(Color.green, Anatomy(Bone2).GetComponent<Renderer>().material.color);
        Assert.Equal("Read me", Assert.Single(ShownNotes()).text);
        // focusCamData supplies focus point 0,1,0 and distance 7.
        Assert.Equal(new Vector3(0, 1, 0), FocusCamera.use.focusPoint);
        Assert.Equal(7f, FocusCamera.use.desiredDistance);
        Assert.Equal("Heart", SessionManager.use.currentSessionTitle);
        Assert.True(SessionManager.use.hasInitialSession);
        Assert.True(SessionManager.use.hasBeenSaved);
        Assert.False(SessionManager.use.isWebSaved);
        Assert.Equal("/lessons/heart.cas", SessionManager.use.lastPath);
        // a session without slides gets the presenter's starting slide, taken from it
        PresenterSlideData_v1 slide = Assert.Single(PresenterController.use.GetAllSlideData());
        Assert.Equal(new[] { Bone2 }, slide.slideState.activeObjects);
    }

    [Fact]
    public void AnOldSessionHasItsFrameNumbersTurnedIntoIDsAndItsRootIntoTheCamera()
    {
        if (Isolated()) return;
        // Written before FullScene so the lookup is in place at load; it maps frames 11 and 12 to
        // Bone1 and Bone2.
        WriteResource("frameObjectIDLookup.xml", "<ArrayOfFrameNumberLookup>"
            + "<FrameNumberLookup><frameNumber>11</frameNumber><objectID>Skull\tBone1</objectID></FrameNumberLookup>"
            + "<FrameNumberLookup><frameNumber>12</frameNumber><objectID>Skull\tBone2</objectID></FrameNumberLookup></ArrayOfFrameNumberLookup>");
        FullScene();
        // Frame 99 has no lookup entry, so only frame 12 becomes an ID and activeObjects holds
        // just Bone2.
        string old = "<AnatomySession><sessionName>Old</sessionName><currentState>"
            + "<cameraData><rootPosition>0,0,9</rootPosition><rootRotation>0,0,0,1</rootRotation></cameraData>"
            + "<frameNumbers><int>12</int><int>99</int></frameNumbers>"
            + "<positionAndOrientations><PositionAndOrientationData><frameNumber>12</frameNumber><position>1,0,4</position><rotation>0,0,0,1</rotation></PositionAndOrientationData></positionAndOrientations>"
            + "<appearances><AppearanceData><frame>12</frame><color>1,0,1,1</color></AppearanceData></appearances>"
            + "<anatomyRootData><rootPosition>0,-2,0</rootPosition><rootRotation>0,0,0,1</rootRotation><rootScale>1,1,1</rootScale></anatomyRootData>"
            + "</currentState><dataVersion>0</dataVersion></AnatomySession>";

        SessionManager.use.ApplySessionString(old);
        Run("wait 2");

        Assert.Equal(new[] { Bone2 }, SessionManager.use.initialSession.currentState.activeObjects);
        Assert.False(Anatomy(Bone1).activeSelf);
        Assert.True(Anatomy(Bone2).activeSelf);
        Near(new Vector3(1f, 0f, 4f), Anatomy(Bone2).transform.localPosition);
        NearColor(new Color(1, 0, 1), Anatomy(Bone2).GetComponent<Renderer>().material.color);
        // The assertions expect the old camera root at z 9 to become distance 9, and the anatomy
        // root at y -2 to become focus point y 2.
        Assert.Equal(new Vector3(0, 2, 0), FocusCamera.use.focusPoint);
        Assert.Equal(9f, FocusCamera.use.desiredDistance);
    }

    [Fact]
    public void TextThatIsNotASessionLeavesTheOpenSessionAlone()
    {
        if (Isolated()) return;
        FullScene();
        SessionManager.use.ApplySessionString(SessionXml("Heart", "", Bone2));
        Run("wait 2");

        // A cut-off document and a document whose root is not AnatomySession are both expected to
        // be rejected with a logged error.
        SessionManager.use.ApplySessionString("<AnatomySession><currentState><activeObjects>");
        SessionManager.use.ApplySessionString("<Lesson><title>Not a session</title></Lesson>");
        Run("wait 2");

        Assert.Contains("[Error] Failed to get session", log);
        // Heart stays the current session, with Bone2 still the only object showing.
        Assert.Equal("Heart", SessionManager.use.currentSessionTitle);
        Assert.True(Anatomy(Bone2).activeSelf);
        Assert.False(Anatomy(Bone1).activeSelf);
    }
}
