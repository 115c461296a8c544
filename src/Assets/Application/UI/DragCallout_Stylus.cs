/*
 * Lets a stylus press on the background drag the callout's label: the label's pose relative to the
 * stylus is captured on press, then reapplied on each stylus update until release or until five
 * seconds pass.
 */
using UnityEngine;

public class DragCallout_Stylus : Callout_ApplyParameter {
	public GameObject myBackground;
	private Vector3 stylusOffset_Postition;
	private Quaternion stylusOffset_Rotation;
	private float stylusDownTime;

	protected override void Start(){
		UIEventListener.Get (myBackground).onPress += DoPress;
		base.Start ();
	}

	private void DoPress(GameObject go, bool isPress){
		if (go == myBackground) {
			PressOnBackground (isPress);
		}
	}

	private void PressOnBackground(bool isPress){
		// Presses with any touch ID other than 10 are ignored, so they never start or stop the
		// drag.
		if (UICamera.currentTouchID != 10) {
			return;
		}
		if (isPress) {
			// The offset is taken once at press time, so the label keeps the same pose relative to
			// the stylus while it moves.
			stylusOffset_Postition = PelteTo.Utilities.MakeVectorLocal(transform.position, zSpaceStylus.use.transform);
			stylusOffset_Rotation = PelteTo.Utilities.MakeQuaternionLocal(transform.rotation, zSpaceStylus.use.transform);
			zSpaceStylus.use.OnStylusUpdate += OnStylusUpdate;
			stylusDownTime = 0;
		} else {
			zSpaceStylus.use.OnStylusUpdate -= OnStylusUpdate;
		}
	}

	private void OnStylusUpdate(){
		myCallout.labelPosition_world = PelteTo.Utilities.MakeVectorGlobal(stylusOffset_Postition, zSpaceStylus.use.transform);
		myCallout.labelRotation_world = PelteTo.Utilities.MakeQuaternionGlobal(stylusOffset_Rotation, zSpaceStylus.use.transform);

		stylusDownTime += Time.deltaTime;

		// A forced release after more than 5 seconds of accumulated time unsubscribes even if no
		// release event arrives.
		if (stylusDownTime > 5.0f) {
			PressOnBackground (false);
		}

		myCallout.myInput.isSelected = false;
	}

}
