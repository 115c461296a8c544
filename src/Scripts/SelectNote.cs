/*
 * Selects a note on the shared CASelection on a click in editor mode, or when ForceNoteSelection
 * carries the note object as data. An object that is already selected is left alone.
 */
using UnityEngine;

public class SelectNote : MonoBehaviour {
	void Start () {
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickNote");
		NotificationCenter.DefaultCenter().AddObserver(this, "ForceNoteSelection");
	}

	void ClickNote (Notification n) {
		if(!ObvoRa.CASelection.use.allowSelection) { return; }
		if(!ViewerEditorController.use.isInEditorMode) { return; }

		GameObject sender = n.sender.gameObject;
		// The sender's direct parent is taken as the note, so the clicked component must sit
		// exactly one level below the note object.
		GameObject noteGO = sender.transform.parent.gameObject;
		if(!ObvoRa.CASelection.use.selection.Contains(noteGO)) {
			ObvoRa.CASelection.use.Set(noteGO, ObvoRa.CASelection.SelectionType.note);
		}
	}

	void ForceNoteSelection (Notification n) {
		GameObject noteGO = (GameObject)n.data;
		if(!ObvoRa.CASelection.use.selection.Contains(noteGO)) {
			ObvoRa.CASelection.use.Set(noteGO, ObvoRa.CASelection.SelectionType.note);
		}
	}
}
