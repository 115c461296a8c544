/*
 * Builds the session title field: an NGUI input at UI Root/SessionTitle, driven by
 * DisplaySessionTitle, with a hint label. In the editor the field mirrors SessionManager's
 * currentSessionTitle. Return commits typed text, posts NewSessionTitleSubmitted and makes an undo
 * step, and Escape restores the field. In the viewer the field's button is disabled and its hint
 * is hidden.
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
    /// Collects the string data of each NewSessionTitleSubmitted notification. It subscribes in
    /// Start, so it is added before Load.
    /// </summary>
    class Listener : MonoBehaviour
    {
        public List<string> submitted = new List<string>();
        void Start() { NotificationCenter.DefaultCenter().AddObserver(this, "NewSessionTitleSubmitted"); }
        void NewSessionTitleSubmitted(Notification n) { submitted.Add((string)n.data); }
    }

    /// <summary>
    /// The field sits at y = 400 with a 300 by 40 collider, which gives ClickUI an area to hit. The
    /// hint's UI_HideTextboxHint watches the same UIInput.
    /// </summary>
    void SessionTitle()
    {
        Run("new \"" + Title + "/Hint\"",
            "set \"" + Title + "\" Transform.localPosition 0,400,0",
            "add \"" + Title + "\" BoxCollider",
            "set \"" + Title + "\" BoxCollider.size 300,40,1",
            "add \"" + Title + "\" UILabel",
            "add \"" + Title + "\" UIInput",
            "add \"" + Title + "\" UIButton",
            "add \"" + Title + "/Hint\" UILabel",
            "add \"" + Title + "/Hint\" UI_HideTextboxHint",
            "set \"" + Title + "/Hint\" UI_HideTextboxHint.input \"#" + Title + "\"",
            "add \"" + Title + "\" DisplaySessionTitle",
            "set \"" + Title + "\" DisplaySessionTitle.myHint \"#" + Title + "/Hint\"");
    }

    [Fact]
    public void TheTitleTypedBecomesTheSessionTitleAndUndoPutsTheOldOneBack()
    {
        if (Isolated()) return;
        Scene();
        SessionTitle();
        Run("new Listener");
        Listener listener = Find("Listener").AddComponent<Listener>();
        Load();
        SessionManager.use.currentSessionTitle = "Skull";   // as a session opened
        Assert.Equal("Skull", Get<UIInput>(Title).value);
        Assert.True(Get<UIButton>(Title).isEnabled);

        ClickUI(Find(Title));
        // Return submits the value set on the field just clicked.
        Run("wait 0.3", "set \"" + Title + "\" UIInput.value \"Bones of the skull\"", "key Return", "frames 2");
        Assert.Equal("Bones of the skull", SessionManager.use.currentSessionTitle);
        // Exactly one submission is heard, and it carries the new title.
        Assert.Equal(new[] { "Bones of the skull" }, listener.submitted);

        // Escape puts back what the field held
        ClickUI(Find(Title));
        Run("wait 0.3", "set \"" + Title + "\" UIInput.value \"Jaw\"", "key Escape", "frames 2");
        Assert.Equal("Bones of the skull", Get<UIInput>(Title).value);

        // The Escape committed nothing, so a single undo goes back to the title from before the
        // Return.
        UndoManager.use.Undo();
        Run("frames 1");
        Assert.Equal("Skull", SessionManager.use.currentSessionTitle);
        Assert.Equal("Skull", Get<UIInput>(Title).value);
        NoExceptions();
    }

    [Fact]
    public void InTheViewerTheTitleCannotBeEdited()
    {
        if (Isolated()) return;
        Scene(editor: false);
        SessionTitle();
        Load();
        // Straight after Load in the viewer, both the button and the hint are off.
        Assert.False(Get<UIButton>(Title).isEnabled);
        Assert.False(Find(Title + "/Hint").activeSelf);
        NoExceptions();
    }
}
