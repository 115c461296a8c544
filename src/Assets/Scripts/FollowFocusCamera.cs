/*
 * Copies the focus camera's pose onto this object every LateUpdate, caching its transform once
 * that camera exists.
 */
using UnityEngine;

public class FollowFocusCamera : MonoBehaviour {
	private Transform focusCamTrans;

	void LateUpdate(){
		if (focusCamTrans == null) {
			if (PelteTo.FocusCamera.use == null || PelteTo.FocusCamera.use.focusCamera == null) { return; }
			focusCamTrans = PelteTo.FocusCamera.use.focusCamera.transform;
		}
		transform.position = focusCamTrans.position;
		transform.rotation = focusCamTrans.rotation;
	}
}
