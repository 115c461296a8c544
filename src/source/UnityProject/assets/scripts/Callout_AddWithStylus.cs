/*
 * Creates a callout where the stylus presses on a scene object and lets the label follow the
 * stylus until release. The press handler registers an undo and posts "MakeCallout". It then takes
 * CalloutController's last created callout and places its root on the hit point, facing along the
 * surface normal. While the stylus is held, each update moves the label with it and posts
 * "UpdateCallout".
 */
using UnityEngine;
using PelteTo;
using ObvoRa;

public class Callout_AddWithStylus : MonoBehaviour {

	Callout newCallout;
	Vector3 stylusOffset_Postition;
	float stylusDownTime = 0;

	void PressOnAnatomy(Notification n) {
        // Presses are ignored while anything is selected or within half a second of a selection
        // change.
        if ( CASelection.use.selection.Count > 0 || CASelection.use.timeSinceSelectionChange < 0.5f)
        {
            return;
        }

		int touchID = UICamera.currentTouchID;
		// Only touch ID 10 is handled.
		if ( touchID != 10 )
		{
			return;
		}

		bool press = (bool)n.data;
		if ( press ) {
			OnPressDown_Stylus();
		} else {    
			OnPressUp_Stylus();
		}
	}

	void OnPressDown_Stylus() {
		GameObject go = UICamera.lastHit.transform.gameObject;

		SceneObject mySO = go.GetComponent<SceneObject>();
		if ( mySO == null ) {
			return;
		}        

		Vector3 point = UICamera.lastHit.point;
		Vector3 norm = UICamera.lastHit.normal;

		CalloutData data = new CalloutData();
		data.parentObjectID = mySO.myID;

		float dist = Vector3.Distance(FocusCamera.use.transform.position, point);
		// For example, a hit 3 units away with a range of 6 gives size 0.5; anything beyond the
		// range clamps to 1.
		float sizePercent = dist / FocusCamera.use.range;
		data.size = Mathf.Clamp( sizePercent, 0.0f, 1.0f );
		Label parentLabel = go.GetComponent<Label>();
		if(parentLabel != null)
		{
			data.text = parentLabel.label;
		}
		
		Callout_UndoAdd Undo = new Callout_UndoAdd(data);
		Undo.RegisterUndo();
		
		NotificationCenter.DefaultCenter().PostNotification(this, "MakeCallout", data);

		// Relies on the MakeCallout handler having created the callout before PostNotification
		// returns.
		newCallout = CalloutController.use.lastCreatedCallout;

		newCallout.labelPosition_world = point;
		newCallout.labelRotation_world = zSpaceStylus.use.transform.rotation;
		newCallout.rootPosition_world = point;
		newCallout.rootRotation_world = Quaternion.LookRotation( norm );

		// The hit point is stored in the stylus's local space, so the label keeps the same offset
		// from the stylus as it moves and turns.
		stylusOffset_Postition =  Utilities.MakeVectorLocal(point, zSpaceStylus.use.transform);

		zSpaceStylus.use.OnStylusUpdate += OnStylusUpdate;

		stylusDownTime = 0;
	}

	void OnPressUp_Stylus() {
		zSpaceStylus.use.OnStylusUpdate -= OnStylusUpdate;
	}

	void OnStylusUpdate() {
		newCallout.labelPosition_world = Utilities.MakeVectorGlobal(stylusOffset_Postition, zSpaceStylus.use.transform);

		newCallout.labelRotation_world = zSpaceStylus.use.transform.rotation;
		NotificationCenter.DefaultCenter().PostNotification( this, "UpdateCallout", newCallout );

		stylusDownTime += Time.deltaTime;
		// Following stops after 5 seconds of updates, even if the stylus is still pressed.
		if ( stylusDownTime > 5.0f ) {
			OnPressUp_Stylus();
		}
	}
}
