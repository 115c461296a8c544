/*
 * Tests the session title field. In the editor, typing in it sets the session title and posts one
 * NewSessionTitleSubmitted notification. Escape keeps the old value, and Undo restores the
 * previous title. In the viewer the field is disabled and its hint is hidden.
 */
using System.Collections.Generic;
using PelteTo;
using UnityEngine;
using Xunit;

// J65 Session title: the title field over the slides shows and edits the session's title, with undo.
public class SessionTitleTests : PresenterScene
{
    const string Title = "UI Root/SessionTitle";

    /// <summary>
    /// Records the data of each NewSessionTitleSubmitted notification, so the test can count
    /// submissions.
    /// </summary>
    class Listener : MonoBehaviour
    {
        public List<string> submitted = new List<string>();
        void Start() { NotificationCenter.DefaultCenter().AddObserver(this, "NewSessionTitleSubmitted"); }
        void NewSessionTitleSubmitted(Notification n) { submitted.Add((string)n.data); }
    }

    [Fact]
    public void TheTitleTypedBecomesTheSessionTitleAndUndoPutsTheOldOneBack()
    {
        if (Isolated()) return;
        Scene();
        Run("new Listener");
        Listener listener = Find("Listener").AddComponent<Listener>();
        Load();
        // The field follows the title set directly on the session manager.
        SessionManager.use.currentSessionTitle = "Skull";   // as a session opened
        Assert.Equal("Skull", Get<UIInput>(Title).value);
        Assert.True(Get<UIButton>(Title).isEnabled);

        Type(Find(Title), "Bones of the skull");
        Assert.Equal("Bones of the skull", SessionManager.use.currentSessionTitle);
        // Exactly one submission, carrying the typed title.
        Assert.Equal(new[] { "Bones of the skull" }, listener.submitted);

        // Escape puts back what the field held
        Type(Find(Title), "Jaw", "Escape");
        Assert.Equal("Bones of the skull", Get<UIInput>(Title).value);

        // One Undo returns both the session title and the field to "Skull".
        Undo();
        Assert.Equal("Skull", SessionManager.use.currentSessionTitle);
        Assert.Equal("Skull", Get<UIInput>(Title).value);
        NoExceptions();
    }

    [Fact]
    public void InTheViewerTheTitleCannotBeEdited()
    {
        if (Isolated()) return;
        Scene(editor: false);
        Load();
        Assert.False(Get<UIButton>(Title).isEnabled);
        Assert.False(Find(Title + "/Hint").activeSelf);
        NoExceptions();
    }
}
