/*
 * Keeps the shared anatomy selection in step with pointer input and named notifications, each of
 * which matches a method below. Start subscribes to those names and caches four action-panel
 * buttons. Plain clicks replace the selection with the clicked object and its linked objects.
 * Presses with Command or Control held toggle one object. Inverting posts a list of IDs that
 * SetSelectionByObjectID turns into a new selection. Landmark and mark toggles clear selections
 * that would conflict with them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObvoRa {
	public class SelectedAnatomy : MonoBehaviour {
		List<UI_RadioButton> buttonsThatAllowSelection = new List<UI_RadioButton>();

		void Start () {
			NotificationCenter.DefaultCenter().AddObserver(this, "ClickOnAnatomy");
			NotificationCenter.DefaultCenter().AddObserver(this, "PressOnAnatomy");

			NotificationCenter.DefaultCenter().AddObserver(this, "SetSelectionByObjectID");

			NotificationCenter.DefaultCenter().AddObserver(this, "ClickInvertSelection");

			NotificationCenter.DefaultCenter().AddObserver(this, "LandmarkToggled");
			NotificationCenter.DefaultCenter().AddObserver(this, "MarkToggled");

			buttonsThatAllowSelection.Add(UI_RadioButton.GetRadioButton("Pan"));
			buttonsThatAllowSelection.Add(UI_RadioButton.GetRadioButton("Orbit"));
			buttonsThatAllowSelection.Add(UI_RadioButton.GetRadioButton("Zoom"));
			buttonsThatAllowSelection.Add(UI_RadioButton.GetRadioButton("Move"));
		}

		void LandmarkToggled (Notification n) {
			bool val = (bool)n.data;

			// Only an anatomy selection is cleared; other selection types survive, and a false
			// value changes nothing.
			if(val && CASelection.use.selectionType == CASelection.SelectionType.anatomy) {
				CASelection.use.Clear();
			}
		}

		void MarkToggled (Notification n) {
			bool val = (bool)n.data;

			// Turning marks on clears both anatomy and landmark selections.
			if(val) {
				if(CASelection.use.selectionType == CASelection.SelectionType.anatomy ||
				   CASelection.use.selectionType == CASelection.SelectionType.landmark) {
					CASelection.use.Clear();
				}
			}
		}

		/// <summary>
		/// Replaces the selection with every visible object not yet selected, but only for a
		/// non-empty anatomy selection. Visible objects without a SceneObject are skipped. Example:
		/// with A, B and C visible and A selected, the IDs of B and C are posted, so A is dropped.
		/// </summary>
		void ClickInvertSelection () {
			if(CASelection.use.selectionType != CASelection.SelectionType.anatomy) { return; }
			if(CASelection.use.selection.Count == 0) { return; }

			List<string> idsToSelect = new List<string>();
			List<GameObject> gos = PelteTo.AppearanceController.use.GetAllVisibleObjects();
			foreach(GameObject go in gos) {
				if(!CASelection.use.selection.Contains(go)) {
					PelteTo.SceneObject so = go.GetComponent<PelteTo.SceneObject>();
					if(so != null) {
						idsToSelect.Add(so.myID);
					}
				}
			}

			NotificationCenter.DefaultCenter().PostNotification(this, "SetSelectionByObjectID", idsToSelect);
		}

		/// <summary>
		/// Anatomy can be selected only while one of the four navigation tools is toggled in
		/// ActionPanel; any other name, or none, gives false.
		/// </summary>
		bool CanSelectAnatomy () {
			string toggledButtonName = UI_RadioButton.GetToggledButtonName("ActionPanel");
			switch(toggledButtonName) {
				case "Pan":
				case "Orbit":
				case "Zoom":
				case "Move":
					return true;
			}


			return false;
		}

		void PressOnAnatomy (Notification n) {
			if(!CASelection.use.allowSelection) { return; }

			bool value = (bool)n.data;

			// Acts only on press-down (data true) with the primary button.
			if(!value || !CanSelectAnatomy() || !CAButtonType.IsPrimary()) {
				return;
			}

			PostInputNotificationOnAnatomy sender = (PostInputNotificationOnAnatomy)n.sender;
			GameObject clickedGO = sender.gameObject;

			// With Command or Control held, only the pressed object is toggled, not its linked
			// objects. A selection of another type is emptied first so the result holds anatomy
			// only.
			if(UnityEngine.Input.GetKey(KeyCode.LeftCommand) ||
			   UnityEngine.Input.GetKey(KeyCode.RightCommand) ||
			   UnityEngine.Input.GetKey(KeyCode.LeftControl) ||
			   UnityEngine.Input.GetKey(KeyCode.RightControl)) {
				if(CASelection.use.selectionType != CASelection.SelectionType.anatomy) {
					CASelection.use.selection.Clear();
				}
				if(CASelection.use.selection.Contains(clickedGO)) {
					CASelection.use.selection.Remove(clickedGO);
				} else {
					CASelection.use.selection.Add(clickedGO);
				}
				CASelection.use.selectionType = CASelection.SelectionType.anatomy;
				CASelection.use.PostChange();

				NotificationCenter.DefaultCenter().PostNotification(this, "UnhighlightAnatomy");
			} else if(!CASelection.use.selection.Contains(clickedGO)) {
				List<GameObject> gosToSelect = new List<GameObject>(PelteTo.LinkedObjectController.use.GetLinkedGOs(clickedGO));

				CASelection.use.SetByList(gosToSelect, CASelection.SelectionType.anatomy);
			}
		}

		void ClickOnAnatomy (Notification n) {
			if(!CASelection.use.allowSelection) { return; }

			if(!CanSelectAnatomy()) {
				return;
			}

			int id = UICamera.currentTouchID;
			if(!CAButtonType.IsPrimary()) {
				return;
			}

			// Modifier clicks were already handled on press in PressOnAnatomy, so returning here
			// keeps their toggle from being overwritten.
			if(UnityEngine.Input.GetKey(KeyCode.LeftCommand) ||
			   UnityEngine.Input.GetKey(KeyCode.RightCommand) ||
			   UnityEngine.Input.GetKey(KeyCode.LeftControl) ||
			   UnityEngine.Input.GetKey(KeyCode.RightControl)) {
				return;
			}

			if(CASelection.use.selectionType != CASelection.SelectionType.anatomy) {
				CASelection.use.selection.Clear();
			}

			PostInputNotificationOnAnatomy sender = (PostInputNotificationOnAnatomy)n.sender;
			GameObject clickedGO = sender.gameObject;

			List<GameObject> gosToSelect = new List<GameObject>(PelteTo.LinkedObjectController.use.GetLinkedGOs(clickedGO));

			// Together with the type check above, this makes the clicked group always replace what
			// was selected before.
			if(CASelection.use.selection.Count > 0) {
				CASelection.use.selection.Clear();
			}
			foreach(GameObject go in gosToSelect) {
				CASelection.use.selection.Add(go);
			} 


			CASelection.use.selectionType = CASelection.SelectionType.anatomy;
			CASelection.use.PostChange();

			NotificationCenter.DefaultCenter().PostNotification(this, "UnhighlightAnatomy");
		}

		/// <summary>
		/// Expects n.data to be a List&lt;string&gt; of object IDs; the matching objects become the
		/// whole anatomy selection.
		/// </summary>
		void SetSelectionByObjectID (Notification n) {
			List<string> idsToSelect = (List<string>)n.data;

			List<GameObject> gosToSelect = PelteTo.SceneObjectController.use.GetGOsByID(idsToSelect);

			CASelection.use.SetByList(gosToSelect, CASelection.SelectionType.anatomy);
		}
	}
}
