/*
 * Tests screen notes under the object tagged NoteRoot. It covers creation from posted data, slide
 * transitions that fade, cross-fade or add notes, anchor settings, restyling with undo, font size
 * limits, removal of empty notes, and what gets saved. Data builds a yellow, half-transparent note
 * at viewport (0.1,0.2) with font size 24 and its own new guid. State wraps the given notes in a
 * one-second transition, immediate or not.
 */
using System.Collections.Generic;
using ObvoRa;
using PelteTo;
using UnityEngine;
using Xunit;

public class NotesTests : AnnotationScene
{
    static NoteData Data(string text)
    {
        var data = new NoteData();
        data.guid = System.Guid.NewGuid();
        data.text = text;
        data.viewportPosition = new Vector2(0.1f, 0.2f);
        data.fontSize = 24;
        data.backgroundColor = new Color(1, 1, 0, 0.5f);
        return data;
    }

    static List<Note> Notes()
    {
        var notes = new List<Note>();
        // Only direct children of the note root that carry a Note are counted.
        foreach (Transform t in GameObject.FindWithTag("NoteRoot").transform)
            if (t.GetComponent<Note>() != null) notes.Add(t.GetComponent<Note>());
        return notes;
    }

    static TransitionAnatomyState State(bool immediate, params NoteData[] notes)
    {
        var state = new TransitionAnatomyState { doImmediate = immediate, transitionDuration = 1f };
        state.finalState.notes.AddRange(notes);
        return state;
    }

    [Fact]
    public void MakeNoteShowsTheNoteAndASlideWithoutItFadesItOut()
    {
        if (Isolated()) return;
        Scene();

        Post("MakeNote", Data("Hello"));
        Run("frames 2");

        Note note = Assert.Single(Notes());
        Assert.Equal("Hello", note.GetComponentInChildren<UIInput>().value);
        Assert.Equal(24, note.GetComponentInChildren<UILabel>().fontSize);
        Assert.Equal(new Color(1, 1, 0, 0.5f), note.myBackground.color);
        // Viewport (0.1,0.2) becomes local (192,216), which is 0.1 of 1920 and 0.2 of 1080.
        Assert.Equal(new Vector3(192, 216, 0), note.transform.localPosition);
        Assert.Equal(1, NoteController.use.noteCount);

        // A transition with no notes fades this note out, and the count drops to zero.
        Post("DoStateTransition", State(false));
        Run("wait 1");

        Assert.Empty(Notes());
        Assert.Equal(0, NoteController.use.noteCount);
    }

    [Fact]
    public void ASlideChangeCrossFadesChangedNotesAndAddsMissingOnes()
    {
        if (Isolated()) return;
        Scene();
        NoteData first = Data("Before");
        Post("MakeNote", first);
        Run("frames 2");

        NoteData changed = first.Copy();
        changed.text = "After";
        // The changed note keeps its guid and gets new text. At 0.4 seconds it still shows the old
        // text while fading, and by 1.2 seconds it shows the new text at full alpha. 'Second',
        // absent before, is added.
        Post("DoStateTransition", State(false, changed, Data("Second")));
        Run("wait 0.4");
        Note note = Notes().Find(n => n.guid == first.guid);
        Assert.Equal("Before", note.text);
        Assert.True(note.GetComponent<UIPanel>().alpha < 1f);

        Run("wait 0.8");
        Assert.Equal("After", note.text);
        Assert.Equal(1f, note.GetComponent<UIPanel>().alpha);
        Assert.Equal(2, Notes().Count);

        changed = changed.Copy();
        changed.text = "Now";
        // An immediate transition swaps the text within one frame.
        Post("DoStateTransition", State(true, changed));
        Run("frames 1");
        Assert.Equal("Now", note.text);
    }

    [Fact]
    public void NoteRootAnchorFollowsTheSlideSetting()
    {
        if (Isolated()) return;
        Scene();
        Run("add \"UI Root/NoteRoot\" CADisplayAnchor", "frames 1");

        // Anchor names are trimmed and capitalized, and 'middle' maps to Center.
        Post("SetNoteRootAnchor", "Top ");
        Assert.Equal("Top", NoteController.use.GetRootAnchor());
        Post("SetNoteRootAnchor", "bottom");
        Assert.Equal("Bottom", NoteController.use.GetRootAnchor());
        Post("SetNoteRootAnchor", "middle");
        Assert.Equal("Center", NoteController.use.GetRootAnchor());
    }

    [Fact]
    public void RestyleAndDeleteAreEachUndone()
    {
        if (Isolated()) return;
        Scene();
        Post("MakeNote", Data("Hello"));
        Run("frames 2");
        Note note = Notes()[0];
        var list = new List<GameObject> { note.gameObject };
        UILabel label = note.GetComponentInChildren<UILabel>();

        // One bump raises the font from 24 to 28.
        NoteController.use.BumpFontSize(1, list);
        NoteController.use.SetTextColor(Color.red, list);
        NoteController.use.SetBGColor(Color.green, list);
        // These four commands make four undo steps, undone below in reverse: alpha, background
        // color, text color, then font size.
        NoteController.use.SetBGAlpha(0.2f, list, true);
        Assert.Equal(28, label.fontSize);
        Assert.Equal(Color.red, label.color);
        Assert.Equal(new Color(0, 1, 0, 0.2f), note.myBackground.color);

        Undo();
        Assert.Equal(Color.green, note.myBackground.color);
        Undo();
        Assert.Equal(new Color(1, 1, 0, 0.5f), note.myBackground.color);
        Undo();
        Assert.Equal(Color.black, label.color);
        Undo();
        Assert.Equal(24, label.fontSize);

        // Deleting all notes and then undoing brings this note back with its text and background.
        NoteController.use.DeleteAllNotes();
        Run("wait 1");
        Assert.Empty(Notes());

        Undo();
        Run("frames 2");
        Note back = Assert.Single(Notes());
        Assert.Equal("Hello", back.text);
        Assert.Equal(new Color(1, 1, 0, 0.5f), back.myBackground.color);
    }

    [Fact]
    public void FontSizeStaysInItsRangeAndAddsNoUndoWhenNothingChanges()
    {
        if (Isolated()) return;
        Scene();
        NoteData big = Data("Big");
        // Starting at 58, one bump reaches 60 and a second leaves it there. Neither that bump nor
        // setting the text color it already has adds an undo step.
        big.fontSize = 58;
        Post("MakeNote", big);
        Run("frames 2");
        var list = new List<GameObject> { Notes()[0].gameObject };

        NoteController.use.BumpFontSize(1, list);
        Assert.Equal(60, Notes()[0].fontSize);
        int undos = UndoManager.use.undoCount;
        NoteController.use.BumpFontSize(1, list);
        NoteController.use.SetTextColor(Color.black, list);
        Assert.Equal(60, Notes()[0].fontSize);
        Assert.Equal(undos, UndoManager.use.undoCount);

        // GetAlpha returns 0.5, the background alpha of the listed note.
        Assert.Equal(0.5f, NoteController.use.GetAlpha(list));
    }

    [Fact]
    public void AnEmptyNoteIsRemovedWhenItLosesFocus()
    {
        if (Isolated()) return;
        Scene();
        Post("MakeNote", Data("Kept"));
        NoteData blank = Data("");
        // The blank note is placed apart from the kept one so that each click lands on its own
        // note.
        blank.viewportPosition = new Vector2(0.4f, 0.2f);   // beside the other
        Post("MakeNote", blank);
        Run("frames 2");
        Note kept = Notes().Find(n => n.text == "Kept");
        Note empty = Notes().Find(n => n.text == "");

        Click(kept.GetComponentInChildren<UIInput>().gameObject);
        Click(empty.GetComponentInChildren<UIInput>().gameObject);
        // Clicking the background after focusing the empty note removes it, while the note with
        // text survives.
        Run("mouse 1900 1000 0", "wait 1");   // a click on the background ends its editing

        Note left = Assert.Single(Notes());
        Assert.Equal("Kept", left.text);
    }

    [Fact]
    public void BackspaceOnASelectedEmptyNoteDeletesIt()
    {
        if (Isolated()) return;
        Scene();
        Post("MakeNote", Data(""));
        Run("frames 2");
        Note note = Notes()[0];

        CASelection.use.Set(note.gameObject, CASelection.SelectionType.note);
        // On a selected empty note, the first Backspace leaves it in place and the second deletes
        // it.
        Run("key Backspace", "frames 1");
        Assert.Single(Notes());
        Run("key Backspace", "wait 1");

        Assert.Empty(Notes());
    }

    [Fact]
    public void SavedWidthIsAppliedAndInactiveNotesAreNotSaved()
    {
        if (Isolated()) return;
        Scene();
        NoteData wide = Data("Wide");
        // A saved width fixes the label at 300 pixels and makes it grow in height instead.
        wide.optionalWidth = 300;
        Post("MakeNote", wide);
        Post("MakeNote", Data("Hidden"));
        Run("frames 2");

        Note note = Notes().Find(n => n.text == "Wide");
        UILabel label = note.GetComponentInChildren<UILabel>();
        Assert.Equal(300, label.width);
        Assert.Equal(UILabel.Overflow.ResizeHeight, label.overflowMethod);
        Assert.Equal(300f, note.myData.optionalWidth);

        // A deactivated note is left out of GetAllNoteData.
        Notes().Find(n => n.text == "Hidden").gameObject.SetActive(false);
        NoteData saved = Assert.Single(NoteController.use.GetAllNoteData());
        Assert.Equal("Wide", saved.text);
    }
}
