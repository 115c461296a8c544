/*
 * While stereoscopic mode is on, scales this camera's and a second camera's clip planes by the
 * viewer scale every frame.
 */
using UnityEngine;
using PelteTo;

public class AdjustClippingPlanesToWorldScale : MonoBehaviour {
	public Camera zvCam;
	private Camera myCam;
	
	private float initialNearClip;
	private float initialFarClip = 1;

	void Start () {
		myCam = gameObject.GetComponent<Camera>();
		initialFarClip = myCam.farClipPlane;
		initialNearClip = myCam.nearClipPlane;
	}
	
	void Update () {
		if(VRController.use.enableStereoscopic) {
			float worldScale = VRController.use.viewerScale;
			// Multiplies the planes recorded at Start rather than the current ones, so scaling
			// never compounds; far 1000 at scale 0.1 gives 100.
			myCam.farClipPlane = initialFarClip * worldScale;
			myCam.nearClipPlane = initialNearClip * worldScale;
			
			zvCam.farClipPlane = initialFarClip * worldScale;
			zvCam.nearClipPlane = initialNearClip * worldScale;
		}
	}
}
