/*
 * While enabled, flags focus updates as external and drives them itself, refreshing the shared
 * focus camera before each render of its camera.
 */
using UnityEngine;


public class zSpaceFocusCamera : MonoBehaviour {

	void OnEnable () {
		Debug.Log ("zSpaceFocusCamera ON");
		PelteTo.FocusCamera.use.externalFocusUpdate = true;
	}	
	void OnDisable (){
		Debug.Log ("zSpaceFocusCamera OFF");
		PelteTo.FocusCamera.use.externalFocusUpdate = false;
	}
	void OnPreRender () {
			PelteTo.FocusCamera.use.CheckAndUpdateFocusCameraExternal();
	}	
}
