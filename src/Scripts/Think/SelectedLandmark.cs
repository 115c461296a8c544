/*
 * Selects landmarks on the shared CASelection, either from a click carrying LandmarkData or from
 * ForceLandmarkSelection carrying the landmark object. A click acts only in editor mode while
 * selection is allowed.
 */
using UnityEngine;

public class SelectedLandmark : MonoBehaviour {
	void Start () {
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickLandmark");
		NotificationCenter.DefaultCenter().AddObserver(this, "ForceLandmarkSelection");
	}

	void ClickLandmark (Notification n) {
		if(!ObvoRa.CASelection.use.allowSelection) { return; }
		if(!ViewerEditorController.use.isInEditorMode) { return; }

		LandmarkData landmarkData = (LandmarkData)n.data;
		PelteTo.Landmark landmarkComponent;

		// Stops quietly when the controller finds no landmark for the clicked data.
		if(!PelteTo.LandmarksController.use.GetLandmarkForData(landmarkData, out landmarkComponent)) {
			return;
		}

		GameObject landmarkGO = landmarkComponent.gameObject;

		// When the current selection is of another type, the click starts a fresh selection of one
		// landmark, even with a modifier held.
		if(ObvoRa.CASelection.use.selectionType != ObvoRa.CASelection.SelectionType.landmark) {
			ObvoRa.CASelection.use.selection.Clear();
			ObvoRa.CASelection.use.selectionType = ObvoRa.CASelection.SelectionType.landmark;

			ObvoRa.CASelection.use.selection.Add(landmarkGO);
		} else {
			// Command or Control toggles the landmark. A plain click on an unselected landmark
			// makes it the only one, and on a selected landmark changes nothing.
			if(UnityEngine.Input.GetKey(KeyCode.LeftCommand) ||
			   UnityEngine.Input.GetKey(KeyCode.RightCommand) ||
			   UnityEngine.Input.GetKey(KeyCode.LeftControl) ||
			   UnityEngine.Input.GetKey(KeyCode.RightControl)) {
				if(ObvoRa.CASelection.use.selection.Contains(landmarkGO)) {
					ObvoRa.CASelection.use.selection.Remove(landmarkGO);
				} else {
					ObvoRa.CASelection.use.selection.Add(landmarkGO);
				}
			} else if(!ObvoRa.CASelection.use.selection.Contains(landmarkGO)) {
				ObvoRa.CASelection.use.selection.Clear();
				ObvoRa.CASelection.use.selection.Add(landmarkGO);
			}
		}

		// Posted on every path after the lookup, even when nothing changed.
		ObvoRa.CASelection.use.PostChange();
	}

	void ForceLandmarkSelection (Notification n) {
		GameObject landmarkGO = (GameObject)n.data;
		if(!ObvoRa.CASelection.use.selection.Contains(landmarkGO)) {
			ObvoRa.CASelection.use.Set(landmarkGO, ObvoRa.CASelection.SelectionType.landmark);
		}
	}
}
