/*
 * Drives one stereo eye camera: it registers with VRController, follows VRParameterChange
 * notifications, poses the eye each Update from the zSpace view matrix or VRController, and sets
 * the projection and sends a per-eye plugin event before culling.
 */
using UnityEngine;
using PelteTo;

public class CAVR_Eye : MonoBehaviour {

	
	//set on left camera and right camera
	public zSpace.Core.ZCore.Eye myEye;
	
	private bool _doUpdate = false;
	
	public bool enableCamera = true;
	
	void Start () {
		// Without VR nothing registers and _doUpdate stays false, so Update and OnPreCull do
		// nothing.
		if(!VRController.canDoVR) return;
		
		VRController.use.RegisterEye(this);
		NotificationCenter.DefaultCenter().AddObserver(this, "VRParameterChange");
		// Applies the current stereo setting now, before any notification arrives.
		VRParameterChange();
	}
	
	void VRParameterChange() {
		if(VRController.use.enableStereoscopic) {
			_doUpdate = true;
		}
		else {
			_doUpdate = false;
			GetComponent<Camera>().enabled = false;
		}
	}
	
	void Update () { 
		if(!_doUpdate) return;
		
		if(enableCamera)
			GetComponent<Camera>().enabled = true;
		else
			GetComponent<Camera>().enabled = false;
		
		//raw repos
		if(PelteTo.zSpaceController.isUsingZSpace) {
			// The inverted view matrix is the eye pose: column 3 is its position, columns 2 and 1
			// its forward and up axes.
			Matrix4x4 gnomonInverse = VRController.use.zCore.GetFrustumViewMatrix(myEye).inverse;
			transform.localPosition = gnomonInverse.GetColumn(3);
			transform.localRotation = Quaternion.LookRotation(gnomonInverse.GetColumn(2), gnomonInverse.GetColumn(1));
		}
		else {
			PelteTo.VRController.use.PositionCamera(transform, myEye);
			transform.localRotation = Quaternion.identity;
		}
	}
	
	void OnPreCull() {
		if(!_doUpdate) return;
		
		if(enableCamera)
			GetComponent<Camera>().enabled = true;
		else
			GetComponent<Camera>().enabled = false;
			
		if(PelteTo.zSpaceController.isUsingZSpace) {
			GetComponent<Camera>().projectionMatrix = VRController.use.zCore.GetFrustumProjectionMatrix(myEye);
		}
		else {
			GetComponent<Camera>().projectionMatrix = PelteTo.VRController.use.CalculateProjectionMatrix(GetComponent<Camera>());
		}
	
		if(myEye == zSpace.Core.ZCore.Eye.Right) {
			GL.IssuePluginEvent( 10001 );
		}
		else if(myEye == zSpace.Core.ZCore.Eye.Left) {
			GL.IssuePluginEvent( 10000 );
		}
		else if(myEye == zSpace.Core.ZCore.Eye.Center) {
			GL.IssuePluginEvent( 10002 );
			GL.IssuePluginEvent( 10003 );

			// Reset Unity state.
			GL.InvalidateState();
			
			// The center eye turns itself off after its events; Update turns it back on next frame
			// while enableCamera is set.
			GetComponent<Camera>().enabled = false;
			
		}
	}
}
