using System.Collections.Generic;
using System.Linq;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

// J52 Clear the session: SessionManager.use.ClearSession().
public class ClearSessionTests : SessionScene
{
    [Fact]
    public void ClearingTakesEverythingTheUserMadeAway()
    {
        if (Isolated()) return;
        FullScene();
        MakeLesson();
        SaveToFile("skull");
        CASelection.use.Set(Anatomy(Bone2), CASelection.SelectionType.anatomy);
        Post("SetRootPosition", new Vector3(0, 5, 0));
        Run("wait 1");
        var before = PresenterController.use.GetAllSlideData().Select(d => d.guid).ToList();
        Assert.True(UndoManager.use.undoCount > 0);

        SessionManager.use.ClearSession();
        // all gone once the note has faded (the new session's first slide, taken 0.1 s in while the note was still
        // fading, brings it back at its start-over 0.6 s in)
        Run("wait 0.55");

        Assert.False(Anatomy(Bone1).activeSelf);
        Assert.False(Anatomy(Bone2).activeSelf);
        Near(new Vector3(-1f, 0f, 0f), Anatomy(Bone1).transform.localPosition);
        Assert.Equal(Vector3.zero, Find("AnatomyRoot").transform.position);
        Assert.Empty(ShownNotes());
        Assert.Equal(0, NoteController.use.noteCount);
        Assert.Equal(0, CalloutController.use.calloutCount);
        Assert.Empty(CASelection.use.selection);
        Assert.Equal(0, UndoManager.use.undoCount);
        Assert.Equal(string.Empty, SessionManager.use.currentSessionTitle);
        Assert.Equal(string.Empty, SessionManager.use.currentSessionDiscription);
        Assert.Equal(string.Empty, SessionManager.use.lastPath);
        Assert.False(SessionManager.use.hasBeenSaved);
        Assert.False(SessionManager.use.hasInitialSession);
        // the old slides are gone; the presenter starts again with one
        Assert.DoesNotContain(PresenterController.use.GetAllSlideData(), d => before.Contains(d.guid));
        Assert.Single(PresenterController.use.GetAllSlideData());
    }
}
