/*
 * Selects a callout on the shared CASelection when a part of it is clicked in editor mode, or when
 * ForceCalloutSelection arrives with the callout object as data.
 */
using UnityEngine;

public class Selectcallout : MonoBehaviour {
	void Start () {
		NotificationCenter.DefaultCenter().AddObserver(this, "ClickCallout");
		NotificationCenter.DefaultCenter().AddObserver(this, "ForceCalloutSelection");
	}

	void ForceCalloutSelection (Notification n) {
		GameObject calloutGO = (GameObject)n.data;
		if(!ObvoRa.CASelection.use.selection.Contains(calloutGO)) {
			ObvoRa.CASelection.use.Set(calloutGO, ObvoRa.CASelection.SelectionType.callout);
		}
	}

	void ClickCallout (Notification n) {
		if(!ObvoRa.CASelection.use.allowSelection) { return; }
		if(!ViewerEditorController.use.isInEditorMode) { return; }

		GameObject sender = n.sender.gameObject;

		// The click comes from a part of the callout, so this walks up the parents to the Callout,
		// and the whole callout is selected.
		PelteTo.Callout callout = NGUITools.FindInParents<PelteTo.Callout>(sender);


		GameObject calloutGO = callout.gameObject;
		if(!ObvoRa.CASelection.use.selection.Contains(calloutGO)) {
			ObvoRa.CASelection.use.Set(calloutGO, ObvoRa.CASelection.SelectionType.callout);
		}
	}
}
